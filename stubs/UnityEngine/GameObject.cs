// Stand-in for Unity's GameObject: not Unity's code, written from the game's calls.
// Holds the components, the active state (OnEnable/OnDisable sent as in Unity), tag, layer, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        // A host-made blank placeholder: missing children and components are made when asked for.
        internal bool isPlaceholder;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), false) { }
        public GameObject(string name, params Type[] components)
            : this(name, components != null && components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), false)
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool placeholder)
        {
            this.name = name;
            isPlaceholder = placeholder;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            AttachComponent(m_Transform);
            Engine.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// Any string is accepted as a tag here, where Unity throws for a tag not defined in its
        /// tag list; CompareTag likewise only compares the strings.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept, where Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Transform t && m_Transform != null && t != m_Transform) { }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Activate();
            else if (was && !now) Deactivate();
        }

        // Sends Awake/OnEnable to this object and its active children (as Unity does on activation).
        internal void Activate()
        {
            foreach (var c in m_Components.ToArray()) c.OnHierarchyActivated();
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.Activate();
        }
        internal void Deactivate()
        {
            foreach (var c in m_Components.ToArray()) c.OnHierarchyDeactivated();
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.Deactivate();
        }

        // ---- components ---------------------------------------------------------------------
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            if (activeInHierarchy) c.OnHierarchyActivated();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder, a missing non-abstract component type is added and returned,
            // unlike Unity, whose GetComponent gives null when no such component is attached.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type)) return Engine.AddBlank(this, type);
            if (isPlaceholder && type == typeof(RectTransform)) { EnsureRectTransform(); return m_Transform; }   // a UI prefab's root
            return null;
        }
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        // On a placeholder a component none of its objects holds is made on it, as GetComponent does.
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            Walk(includeInactive).SelectMany(g => g.GetComponents(type)).FirstOrDefault() ?? (isPlaceholder && (includeInactive || activeInHierarchy) ? GetComponent(type) : null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.m_Components.FirstOrDefault(x => !x.m_Destroyed && x is T);
                    if (c != null) return (T)(object)c;
                }
            return default;
        }

        // this object and its descendants, depth first; inactive branches skipped unless asked for
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            yield return this;      // the object asked is searched even when inactive; its inactive children only when asked
            foreach (var child in m_Transform.m_Children.ToArray())
                if (includeInactive || child.gameObject.activeInHierarchy)
                    foreach (var g in child.gameObject.Walk(includeInactive)) yield return g;
        }

        // ---- find ---------------------------------------------------------------------------
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var path = name.TrimStart('/');
            var first = path.Split('/')[0];
            foreach (var root in Engine.Roots().Where(g => g.activeInHierarchy))
            {
                if (path.Contains('/'))
                {
                    if (root.name != first) continue;
                    var t = root.transform.Find(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else
                {
                    var g = root.Walk(false).FirstOrDefault(x => x.name == name);
                    if (g != null) return g;
                }
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Roots().Where(r => r.activeInHierarchy).SelectMany(r => r.Walk(false)).Where(g => g.tag == tag).ToArray();

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) Deactivate();
            DestroyTree();
            m_Transform.DetachFromParent();
        }
        void DestroyTree()
        {
            foreach (var child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyTree();
            foreach (var c in m_Components.ToArray()) c.DestroyComponent();
            m_Destroyed = true;
            Engine.Unregister(this);
        }
    }
}
