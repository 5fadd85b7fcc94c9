// Stand-in for Unity's UnityEngine.Object: not Unity's code, written from the game's calls.
// Instantiate deep-clones a hierarchy (serialized fields copied, references inside the clone remapped),
// Destroy happens at the end of the frame, a destroyed object compares equal to null as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's object base: identity by instance id, a destroyed object equal to
    /// null, Instantiate deep-copying a GameObject hierarchy with references inside it remapped to
    /// the copies, Destroy left to the engine's schedule, and searches over live objects.
    /// </summary>
    public class Object
    {
        static int nextId;
        internal bool m_Destroyed;
        readonly int m_Id = ++nextId;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Instantiate -------------------------------------------------------------------
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Any other object is copied member by member, so the clone shares its reference
                // fields with the original, unlike Unity, which copies such an object through
                // serialization.
                var copy = (Object)original.MemberwiseCloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject clone = CloneTree(srcGo, map, pairs);
            clone.name = srcGo.name + "(Clone)";
            foreach (var (src, dst) in pairs) dst.CopyFrom(src, v => Remap(v, map));
            var t = clone.transform;
            if (parent != null) t.SetParent(parent, worldStays && position == null);
            if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }
            if (clone.activeInHierarchy) clone.Activate();
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            go.m_ActiveSelf = src.m_ActiveSelf; go.tag = src.tag; go.layer = src.layer; go.isPlaceholder = src.isPlaceholder;
            map[src] = go; map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(n);
                map[c] = n; pairs.Add((c, n));
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.AttachTo(go.transform);
            }
            return go;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is string || v.GetType().IsValueType) return v;
            // The clone's events come out empty, unlike Unity, which carries an event's persistent
            // listeners into the copy.
            if (v is Events.UnityEventBase ev) return Activator.CreateInstance(ev.GetType());
            if (v is Array arr)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
                return na;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(Remap(e, map));
                return nl;
            }
            if (v is Delegate || v is IDictionary || !t.IsSerializable) return v;
            var copy = Activator.CreateInstance(t, true);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, Remap(f.GetValue(v), map));
            return copy;
        }

        internal object MemberwiseCloneObject() => MemberwiseClone();

        // ---- Destroy -----------------------------------------------------------------------
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub; Unity will not destroy an asset unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its root here, unlike Unity, which only warns and applies
            // nothing to an object that is not a root.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        // ---- Find --------------------------------------------------------------------------
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.Find(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.Find(type, false).ToArray();
    }

}
