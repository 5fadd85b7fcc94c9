// Stand-in for the spine-unity 3.6 components (Spine.Unity.SkeletonDataAsset, SkeletonRenderer, SkeletonAnimation,
// SkeletonMecanim, SkeletonGraphic): not Esoteric Software's code, a stand-in written from the game's calls.
// Nothing is drawn. Each component builds its Skeleton (and AnimationState) from its data asset on Awake or
// Initialize, as spine-unity does; a component on a host placeholder object without a data asset gets a blank
// one named after its object (the asset its prefab would hold). SkeletonAnimation and SkeletonGraphic advance
// their AnimationState once a frame while active and enabled, by the scaled frame time times their timeScale.
// StandIn.HostSpine holds the host's durations and animation lists for these placeholder skeletons.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace StandIn
{
    /// <summary>Host settings for placeholder Spine skeletons (not Spine API). Engine.Reset restores the defaults.</summary>
    public static class HostSpine
    {
        /// <summary>Duration in seconds of an animation with no entry in <see cref="Durations"/>.</summary>
        public static float DefaultDuration = 1f;
        /// <summary>Durations in seconds by animation name.</summary>
        public static readonly Dictionary<string, float> Durations = new Dictionary<string, float>();
        /// <summary>The animations of a skeleton data, by data asset name (a placeholder's is its object's name):
        /// when listed, the data holds exactly these, in this order; otherwise any animation name asked exists.</summary>
        public static readonly Dictionary<string, string[]> Animations = new Dictionary<string, string[]>();

        internal static float DurationOf(string name) => name != null && Durations.TryGetValue(name, out var d) ? d : DefaultDuration;

        static void Reset() { DefaultDuration = 1f; Durations.Clear(); Animations.Clear(); }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.ResetHooks += () => { Reset(); SpineLoop.Clear(); };
            Engine.AfterUpdate += SpineLoop.StepAll;
        }
    }

    /// <summary>The skeleton components that run an AnimationState, stepped after Update like spine-unity's Update.</summary>
    static class SpineLoop
    {
        internal interface IAnimated { void Step(float deltaTime); }
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

        internal static void Add(MonoBehaviour c) { if (!live.Contains(c)) live.Add(c); }
        internal static void Clear() => live.Clear();

        internal static void StepAll(float unscaledDt)
        {
            live.RemoveAll(c => c.m_Destroyed);
            foreach (var c in live.ToArray())
            {
                if (c.m_Destroyed || !c.m_Started || !c.isActiveAndEnabled) continue;
                try { ((IAnimated)c).Step(Time.deltaTime); }
                catch (Exception ex) { Engine.Report(ex); }
            }
        }

        // The data asset a placeholder's prefab would hold: a blank one named after the object.
        internal static Spine.Unity.SkeletonDataAsset DataAsset(Component c, ref Spine.Unity.SkeletonDataAsset asset)
        {
            if (asset == null && c.gameObject != null && c.gameObject.isPlaceholder)
                asset = new Spine.Unity.SkeletonDataAsset { name = c.gameObject.name };
            return asset;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        Spine.SkeletonData m_Data;
        internal SkeletonDataAsset() { }
        // Built once, named after the asset (the key of StandIn.HostSpine.Animations).
        public Spine.SkeletonData GetSkeletonData(bool quiet) => m_Data ??= new Spine.SkeletonData(name);
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "";
        [NonSerialized] public Spine.Skeleton skeleton;
        [NonSerialized] internal bool valid;

        public Spine.Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        void Awake() => Initialize(false);

        // A new skeleton from the data asset (setup pose, unflipped) with the initial skin; nothing without data.
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            skeleton = null;
            var data = SpineLoop.DataAsset(this, ref skeletonDataAsset)?.GetSkeletonData(false);
            if (data == null) return;
            valid = true;
            skeleton = new Spine.Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && !string.Equals(initialSkinName, "default", StringComparison.Ordinal))
                skeleton.SetSkin(initialSkinName);
        }

        // A clone builds its own skeleton on its Awake, as Unity's copy does (these are not serialized).
        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            skeleton = null;
            valid = false;
            ClearState();
        }
        internal virtual void ClearState() { }
    }

    public class SkeletonAnimation : SkeletonRenderer, SpineLoop.IAnimated
    {
        [NonSerialized] internal Spine.AnimationState state;
        [SerializeField] string _animationName = "";
        public bool loop;
        public float timeScale = 1f;

        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }

        // Track 0's animation: setting a name plays it (with loop), setting null or "" clears the track.
        public string AnimationName
        {
            get
            {
                if (!valid || state == null) return _animationName;
                return state.GetCurrent(0)?.Animation.Name;
            }
            set
            {
                if (_animationName == value) return;
                _animationName = value;
                if (!valid || state == null) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else
                {
                    var animation = skeleton.Data.FindAnimation(value);
                    if (animation != null) state.SetAnimation(0, animation, loop);
                }
            }
        }

        // A new AnimationState (listeners of the old one are left behind) playing AnimationName on track 0.
        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = null;
            if (!valid) return;
            state = new Spine.AnimationState(skeleton.Data);
            SpineLoop.Add(this);
            if (!string.IsNullOrEmpty(_animationName))
            {
                var animation = skeleton.Data.FindAnimation(_animationName);
                if (animation != null) state.SetAnimation(0, animation, loop);
            }
        }

        void SpineLoop.IAnimated.Step(float deltaTime)
        {
            if (!valid || state == null) return;
            state.Step(deltaTime * timeScale);
        }

        internal override void ClearState() => state = null;
    }

    // Posed by its Animator (Mecanim); the skeleton keeps the flip and skin set on it.
    public class SkeletonMecanim : SkeletonRenderer { }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic, SpineLoop.IAnimated
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;
        Spine.Skeleton skeleton;
        Spine.AnimationState state;

        internal bool IsValid => skeleton != null;
        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }

        void Awake() { if (!IsValid) Initialize(false); }

        // A new skeleton and AnimationState from the data asset, playing startingAnimation on track 0.
        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            var data = SpineLoop.DataAsset(this, ref skeletonDataAsset)?.GetSkeletonData(false);
            if (data == null) return;
            state = new Spine.AnimationState(data);
            skeleton = new Spine.Skeleton(data);
            SpineLoop.Add(this);
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                var animation = data.FindAnimation(startingAnimation);
                if (animation != null) state.SetAnimation(0, animation, startingLoop);
            }
        }

        void SpineLoop.IAnimated.Step(float deltaTime)
        {
            if (!IsValid) return;
            state.Step(deltaTime * timeScale);
        }

        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            skeleton = null;
            state = null;
        }
    }
}
