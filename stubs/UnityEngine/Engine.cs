// Host side of the Unity stand-in (not Unity API): the frame loop that sends the lifecycle messages,
// runs coroutines, Invoke timers and delayed Destroy, and the loader that creates a component's
// GameObject as a scene or prefab would, with blank placeholders in its null inspector fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static partial class Engine
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(UnityEngine.Object obj, float at)> destroys = new List<(UnityEngine.Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Exceptions thrown by game code inside messages, coroutines and callbacks (logged, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Systems of the stand-in stepped every fixed step (physics) and every frame after Update (tweens).</summary>
        internal static event Action<float> FixedStep, AfterUpdate;
        public static UnityEngine.SceneManagement.Scene ActiveScene = new UnityEngine.SceneManagement.Scene("Main", 0);

        internal static void Register(GameObject go) { all.Add(go); roots.Add(go); }
        internal static void Unregister(GameObject go) { all.Remove(go); roots.Remove(go); }
        internal static void Unregister(Component c)
        {
            if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb, null); CancelInvoke(mb, null); }
        }
        internal static void Track(MonoBehaviour mb) { if (!behaviours.Contains(mb)) behaviours.Add(mb); }
        internal static void RootChanged(GameObject go, bool isRoot)
        {
            roots.Remove(go);
            if (isRoot && !go.m_Destroyed) roots.Add(go);
        }
        public static IEnumerable<GameObject> Roots() => roots.Where(r => !r.m_Destroyed).ToList();

        internal static IEnumerable<UnityEngine.Object> Find(Type type, bool includeInactive)
        {
            foreach (var go in all.ToList())
            {
                if (go.m_Destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- the frame --------------------------------------------------------------------------
        /// <summary>Runs n frames of dt seconds each (unscaled): fixed steps, Start, Update, coroutines,
        /// Invoke timers, LateUpdate, end of frame, delayed Destroy.</summary>
        public static void Tick(int frames = 1, float dt = 0.02f)
        {
            for (int i = 0; i < frames; i++) Frame(dt);
        }

        static float fixedAccumulator;
        static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var mb in behaviours.ToArray())
                if (Live(mb) && !mb.m_Started) { mb.m_Started = true; SendStart(mb); }
            fixedAccumulator += dt * Time.timeScale;
            int steps = 0;
            // At most 8 fixed steps run in one frame and any time left over stays in the
            // accumulator, so a long frame is caught up over later frames; Unity instead bounds
            // catch-up by Time.maximumDeltaTime. For example, with fixedDeltaTime 0.02 and a 0.5 s
            // frame, 8 steps run and 0.34 s carries over.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps++ < 8)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                ForEachLive("FixedUpdate");
                FixedStep?.Invoke(Time.fixedDeltaTime);
                Time.inFixed = false;
                RunCoroutines(Phase.FixedUpdate);
            }
            ForEachLive("Update");
            RunCoroutines(Phase.Update);
            RunInvokes();
            AfterUpdate?.Invoke(dt);
            ForEachLive("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            RunDestroys();
            Input.EndFrame();
            Time.frameCount++;
        }

        static bool Live(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.gameObject != null && mb.gameObject.activeInHierarchy;
        static void ForEachLive(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (Live(mb) && mb.m_Started) SendSafe(mb, message);
        }
        static void SendStart(MonoBehaviour mb)
        {
            var m = FindMethod(mb.GetType(), "Start", 0);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        // ---- messages ---------------------------------------------------------------------------
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethod);
            if (m == null && argCount == 1) m = FindMethod(type, name, 0);
            return methods[key] = m;
        }
        /// <summary>Sends a message by name (no argument, or one), catching and logging what it throws. False if there is no such method.</summary>
        public static bool Send(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
            return true;
        }
        internal static void SendSafe(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }
        public static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }

        // ---- coroutines -------------------------------------------------------------------------
        enum Phase { Update, FixedUpdate, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutine(Coroutine co) { co.done = true; if (co.child != null) StopCoroutine(co.child); coroutines.Remove(co); }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == owner && (which == null || which(co))) StopCoroutine(co);
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.startFrame == Time.frameCount && phase != Phase.EndOfFrame) continue;
                if (Ready(co, phase)) Step(co);
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            var w = co.waitFor;
            switch (w)
            {
                case null: return phase == Phase.Update;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
                case WaitForSeconds s: return phase == Phase.Update && Time.time >= co.waitStart + s.seconds - 1e-5f;
                case CustomYieldInstruction c: return phase == Phase.Update && !c.keepWaiting;
                case Coroutine child: return child.done && phase == Phase.Update;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                default: return phase == Phase.Update;
            }
        }

        // Advances a coroutine to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            if (co.done) return;
            if (co.owner != null && (co.owner.m_Destroyed || !co.owner.gameObject.activeInHierarchy)) { StopCoroutine(co); return; }
            bool moved;
            try { moved = co.routine.MoveNext(); }
            catch (Exception ex) { Report(ex); moved = false; }
            if (!moved) { co.done = true; coroutines.Remove(co); co.child = null; return; }
            var y = co.routine.Current;
            co.startFrame = Time.frameCount;
            co.waitStart = Time.time;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction))
            {
                co.child = StartCoroutine(co.owner, nested);
                y = co.child;
                if (co.child.done) { co.waitFor = null; return; }
            }
            else co.child = y as Coroutine;
            co.waitFor = y;
        }

        // ---- Invoke -----------------------------------------------------------------------------
        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            if (FindMethod(mb.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = mb, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.owner == mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var e in invokes.OrderBy(x => x.at).ToArray())
            {
                if (!invokes.Contains(e) || Time.time < e.at - 1e-5f) continue;
                if (e.owner.m_Destroyed) { invokes.Remove(e); continue; }
                if (e.repeat > 0) e.at += e.repeat; else invokes.Remove(e);
                if (e.repeat > 0 && !e.owner.isActiveAndEnabled) continue;
                SendSafe(e.owner, e.method);
            }
        }

        // ---- Destroy ----------------------------------------------------------------------------
        internal static void ScheduleDestroy(UnityEngine.Object obj, float delay) => destroys.Add((obj, Time.time + delay));
        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (Time.time >= d.at - 1e-5f) { destroys.Remove(d); if (d.obj) d.obj.DestroyNow(); }
        }

        /// <summary>Destroys every object except those marked DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (var r in Roots()) if (!r.m_DontDestroy) r.DestroyNow();
        }

        /// <summary>Forgets every object, timer and setting: a fresh engine (tests call it between cases).</summary>
        public static void Reset()
        {
            foreach (var r in Roots()) r.DestroyNow();
            all.Clear(); roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Exceptions.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            ResetHooks?.Invoke();
        }
        internal static event Action ResetHooks;
    }
}
