// Replacement for DOTween (Demigiant): not its code, written from the game's calls (DG.Tweening, DG.Tweening.Core).
// Tweens advance after each frame's Update by the stand-in's scaled Time.deltaTime (StandIn.Engine.AfterUpdate),
// capture their start value on their first update, apply the eased value (Penner formulas, default OutQuad),
// loop (Restart/Yoyo, -1 = infinite), fire OnStart/OnComplete and are killed on completion (autoKill).
// A Sequence places its tweens on a timeline (Append/Insert) and drives them. Safe mode: a tween whose target
// is destroyed, or whose getter/setter throws, is killed quietly. Engine.Reset kills every tween.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening.Core;
using StandIn;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only four eases exist here. DOTween's Ease enum has many more, so a call that names any
    /// other ease will not compile against this file.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutBack, InElastic }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which is absent here.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd. Only Fast exists here, and
    /// Rotation always takes the shortest way.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onStart;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, startupDone, playedOnce, complete;
        internal Sequence parent;
        internal double elapsed; // time played, over all loops

        internal double FullDuration => duration <= 0 ? 0 : loops < 0 ? double.PositiveInfinity : (double)duration * loops;
        internal abstract void Startup();
        internal abstract void Apply(float position);

        // Moves the tween to the given time (over all loops), applying its value and firing its callbacks.
        internal void Goto(double to)
        {
            if (!active) return;
            if (target is UnityEngine.Object o && !o) { Kill(); return; }
            if (!startupDone) { startupDone = true; if (!Safely(Startup)) return; }
            if (!playedOnce) { playedOnce = true; Fire(onStart); if (!active) return; }
            double full = FullDuration;
            int prevLoop = Cycle(elapsed, full, out _);
            elapsed = to >= full - 1e-5 ? full : Math.Max(0, to); // within 1e-5 s of the end counts as the end, as the engine's timers
            int loop = Cycle(elapsed, full, out float pos);
            if (loop > prevLoop && this is Sequence && !ApplyCycle(prevLoop, duration)) return; // finish the cycle left
            if (!ApplyCycle(loop, pos)) return;
            bool done = elapsed >= full;
            if (done && !complete)
            {
                complete = true;
                Fire(onComplete);
                if (parent == null) Kill();
            }
            else if (!done) complete = false;
        }

        int Cycle(double e, double full, out float pos)
        {
            if (e >= full) { pos = duration; return Math.Max(loops, 1) - 1; }
            int loop = (int)Math.Floor(e / duration);
            pos = (float)(e - (double)loop * duration);
            return loop;
        }
        // a Yoyo loop of odd index runs backwards in time (the ease mirrored), as DOTween's
        bool ApplyCycle(int loop, float pos) => Safely(() => Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos));

        bool Safely(Action a)
        {
            try { a(); return active; }
            catch (Exception ex)
            {
                Debug.LogWarning("DOTween safe mode: target or field is missing/null, the tween was killed (" + ex.Message + ")");
                Kill();
                return false;
            }
        }
        static void Fire(TweenCallback cb)
        {
            try { cb?.Invoke(); }
            catch (Exception ex) { Engine.Report(ex); }
        }

        internal virtual void Kill() => active = false;
        internal void Complete() { if (active && loops >= 0) Goto(FullDuration); }
    }

    public class Tweener : Tween
    {
        internal Func<Action<float>> begin; // reads the start value; gives the setter of an eased fraction
        Action<float> set;
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target; this.duration = duration; this.begin = begin;
            TweenManager.Add(this);
        }
        internal override void Startup() => set = begin();
        internal override void Apply(float position) => set(duration > 0 ? EaseCurve.Evaluate(ease, position / duration) : 1f);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween t, float at)> items = new List<(Tween, float)>();
        float last;
        internal Sequence() { ease = Ease.Linear; TweenManager.Add(this); }

        internal void Add(float at, Tween t)
        {
            if (!active || startupDone || t == null || !t.active || t.parent != null || t == this) return;
            t.parent = this;
            if (t.loops < 0) t.loops = 1; // no infinite loops inside a sequence
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--; // ordered by start, stable
            items.Insert(i, (t, at));
            duration = Math.Max(duration, at + (float)t.FullDuration);
        }
        internal override void Startup() { }
        internal override void Apply(float position)
        {
            float pos = duration > 0 ? duration * EaseCurve.Evaluate(ease, position / duration) : 0f;
            if (pos >= last)
            {
                foreach (var (t, at) in items.ToArray())
                    if (at <= pos && t.active && !t.complete) { t.Goto(pos - at); if (!active) return; }
            }
            else
                for (int i = items.Count - 1; i >= 0; i--) // back to an earlier point (a new loop): rewind what was played
                {
                    var (t, at) = items[i];
                    if (at <= last && t.active) t.Goto(Math.Max(0f, pos - at));
                }
            last = pos;
        }
        internal override void Kill()
        {
            base.Kill();
            foreach (var (t, _) in items) t.Kill();
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        [ModuleInitializer]
        internal static void Init()
        {
            Engine.AfterUpdate += Update;
            Engine.ResetHooks += () => { foreach (var t in tweens) t.Kill(); tweens.Clear(); };
        }
        internal static void Add(Tween t) => tweens.Add(t);

        // the frame's dt is unscaled; tweens run on scaled time (SetUpdate is never asked for)
        static void Update(float unscaledDt)
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
                if (t.active && t.playing && t.parent == null) t.Goto(t.elapsed + dt);
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static bool IsTweening(object target, bool alsoCheckIfIsPlaying) =>
            tweens.Exists(t => t.active && ReferenceEquals(t.target, target) && (!alsoCheckIfIsPlaying || t.playing));

        internal static int Complete(object target)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && t.parent == null && ReferenceEquals(t.target, target) && t.loops >= 0) { t.Complete(); n++; }
            return n;
        }
    }

    // Robert Penner's easing equations, on normalized time (0..1), as DOTween evaluates them.
    static class EaseCurve
    {
        const float Overshoot = 1.70158f, TwoPi = (float)(Math.PI * 2);
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutBack:
                    {
                        float s = Overshoot * 1.525f;
                        if ((t *= 2f) < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                        t -= 2f;
                        return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                    }
                case Ease.InElastic:
                    {
                        if (t <= 0f) return 0f;
                        if (t >= 1f) return 1f;
                        float period = 0.3f, s0 = period / TwoPi * (float)Math.Asin(1f / Overshoot);
                        t -= 1f;
                        return -(Overshoot * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s0) * TwoPi / period));
                    }
                default: return -t * (t - 2f); // OutQuad, DOTween's default
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
        /// <summary>Whether an active tween has this target (and, if asked, is playing).</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) => TweenManager.IsTweening(targetOrId, alsoCheckIfIsPlaying);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, duration, () => { float s = getter(); return e => setter(s + (endValue - s) * e); });
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(null, duration, () => { var s = getter(); return e => setter(Vector3.LerpUnclamped(s, endValue, e)); });
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new Tweener(null, duration, () => { var s = getter(); return e => setter(Color.LerpUnclamped(s, endValue, e)); });
        // a rotation tweened through euler angles to endValue, the shortest way (RotateMode.Fast)
        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) =>
            new Tweener(null, duration, () => Rotation(getter, setter, endValue));

        internal static Action<float> Rotation(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue)
        {
            Vector3 s = getter().eulerAngles;
            Vector3 c = new Vector3(Shortest(endValue.x, s.x), Shortest(endValue.y, s.y), Shortest(endValue.z, s.z));
            return e => setter(Quaternion.Euler(s + c * e));
        }
        static float Shortest(float end, float start)
        {
            if (end > 360f) end %= 360f;
            float c = end - start, abs = Math.Abs(c);
            if (abs > 180f) c = c > 0 ? -(360f - abs) : 360f - abs;
            return c;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType);
        // no effect once the tween has started or is inside a sequence, as in DOTween
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.startupDone || t.parent != null) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s?.Add(s.duration, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s?.Add(atPosition, t); return s; }
    }

    public static class TweenExtensions
    {
        // complete = true first sends the tween to its end (firing OnComplete); a tween inside a sequence is killed with it
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete) { t.Complete(); if (!t.active) return; }
            t.Kill();
        }
        public static T Pause<T>(this T t) where T : Tween { if (t != null && t.active && t.parent == null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && t.parent == null) t.playing = true; return t; }
    }
}
