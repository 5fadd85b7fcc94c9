// Stand-in for Unity's Component, Behaviour and MonoBehaviour: not Unity's code, written from the game's calls.
// Lifecycle messages (Awake, OnEnable, Start, Update, ...) are found by name and sent by StandIn.Engine;
// coroutines and Invoke timers are run by the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject?.name ?? ""; set { if (m_GameObject != null) m_GameObject.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string t) => m_GameObject.CompareTag(t);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        internal virtual void OnHierarchyActivated() { m_Awoken = true; }
        internal virtual void OnHierarchyDeactivated() { }

        // Copies this component's state from the original during Instantiate. Game scripts copy their
        // serialized fields (public or [SerializeField]); the stand-in's own components copy every field.
        internal virtual void CopyFrom(Component src, Func<object, object> remap)
        {
            bool own = GetType().Assembly == typeof(Component).Assembly;
            for (var t = GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !own) continue;
                    if (!own && !Engine.IsSerialized(f)) continue;
                    f.SetValue(this, remap(f.GetValue(src)));
                }
            if (this is Behaviour b && src is Behaviour sb) b.m_Enabled = sb.m_Enabled;
        }

        internal virtual void DestroyComponent()
        {
            if (m_Destroyed) return;
            if (this is MonoBehaviour mb && m_Awoken) Engine.SendSafe(mb, "OnDestroy");
            m_Destroyed = true;
            Engine.Unregister(this);
        }
        internal override void DestroyNow()
        {
            if (m_Destroyed || this is Transform) return;
            if (this is Behaviour b && b.m_Enabled && m_GameObject.activeInHierarchy) b.OnHierarchyDeactivated();
            DestroyComponent();
            m_GameObject.m_Components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken) return;
                if (value) OnEnabledChanged(true); else OnEnabledChanged(false);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
        internal virtual void OnEnabledChanged(bool on) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started, m_EnableSent;

        internal override void OnHierarchyActivated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Engine.Track(this);
                Engine.SendSafe(this, "Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            }
            if (m_Enabled && !m_EnableSent) { m_EnableSent = true; Engine.SendSafe(this, "OnEnable"); }
        }
        internal override void OnHierarchyDeactivated()
        {
            Engine.StopCoroutines(this, null);
            if (m_EnableSent) { m_EnableSent = false; Engine.SendSafe(this, "OnDisable"); }
        }
        internal override void OnEnabledChanged(bool on)
        {
            if (on && !m_EnableSent) { m_EnableSent = true; Engine.SendSafe(this, "OnEnable"); }
            else if (!on && m_EnableSent) { m_EnableSent = false; Engine.SendSafe(this, "OnDisable"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            // On an inactive object this overload returns null without logging anything in this
            // stub, while Unity logs the same inactive-object error as the IEnumerator overload.
            if (!m_GameObject.activeInHierarchy) return null;
            return Engine.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

        /// <summary>
        /// A repeat rate of zero or less gives a single call after the delay in this stub (the
        /// timer is dropped after it fires), whereas Unity's InvokeRepeating throws when the repeat
        /// rate is not above 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

        public static void print(object message) => Debug.Log(message);
    }
}
