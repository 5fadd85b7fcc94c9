// Stand-in for Unity's Animator, AnimatorStateInfo, RuntimeAnimatorController, AudioClip, AudioSource and
// AudioListener: not Unity's code, written from the game's calls. Nothing sounds or animates: the state
// follows the calls as in Unity (parameters kept, states set, sources playing until their clip has run).
// StandIn.HostMedia holds the host's settings for placeholder assets (clip lengths, trigger transitions).
using System;
using System.Collections.Generic;
using StandIn;

namespace StandIn
{
    /// <summary>Host settings for media placeholders (not Unity API). Engine.Reset restores the defaults.</summary>
    public static class HostMedia
    {
        /// <summary>Length in seconds of an audio or video clip that has no entry in <see cref="Lengths"/>.</summary>
        public static float DefaultClipLength = 1f;
        /// <summary>Size in pixels of a placeholder Sprite's rect.</summary>
        public static UnityEngine.Vector2 DefaultSpriteSize = new UnityEngine.Vector2(100f, 100f);
        /// <summary>Lengths in seconds by clip name.</summary>
        public static readonly Dictionary<string, float> Lengths = new Dictionary<string, float>();
        /// <summary>The controller graph the placeholders lack: a trigger of this name moves an Animator into the
        /// named state on its next update and is consumed (an Any State transition). Unlisted triggers stay set.</summary>
        public static readonly Dictionary<string, string> TriggerStates = new Dictionary<string, string>();

        internal static float LengthOf(string name, float fallback) => name != null && Lengths.TryGetValue(name, out var l) ? l : fallback;

        static void Reset()
        {
            DefaultClipLength = 1f; DefaultSpriteSize = new UnityEngine.Vector2(100f, 100f);
            Lengths.Clear(); TriggerStates.Clear();
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.ResetHooks += Reset;
            Engine.ResetHooks += UnityEngine.Animator.ResetAll;
            Engine.ResetHooks += UnityEngine.AudioSource.ResetAll;
            Engine.AfterUpdate += UnityEngine.Animator.UpdateAll;
            Engine.AfterUpdate += UnityEngine.AudioSource.UpdateAll;
        }
    }
}

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        // Layer 0 is "Base Layer"; Unity accepts the short name or the full path.
        public bool IsName(string name) => !string.IsNullOrEmpty(m_Name) && (name == m_Name || name == "Base Layer." + m_Name);
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> live = new List<Animator>();
        RuntimeAnimatorController m_Controller;
        Dictionary<string, object> m_Params = new Dictionary<string, object>();
        string m_State = "";

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { if (m_Controller == value) return; m_Controller = value; Rebind(); }
        }

        // Parameters are only taken while the Animator is initialised (its object active), as in Unity.
        public void SetTrigger(string name)
        {
            if (!Ready()) return;
            m_Params[name] = true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex != 0) return default;
            return new AnimatorStateInfo { m_Name = m_State };
        }

        bool Ready()
        {
            if (m_GameObject != null && m_GameObject.activeInHierarchy) return true;
            Debug.LogWarning("Animator is not playing an AnimatorController");
            return false;
        }

        // A disabled or deactivated Animator loses its state and parameters (keepAnimatorStateOnDisable is false).
        void Rebind() { m_Params.Clear(); m_State = ""; }

        internal override void OnHierarchyActivated()
        {
            base.OnHierarchyActivated();
            if (!live.Contains(this)) live.Add(this);
        }
        internal override void OnHierarchyDeactivated() { if (m_Enabled) Rebind(); }
        internal override void OnEnabledChanged(bool on) { if (!on) Rebind(); }
        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            m_Params = new Dictionary<string, object>();
            Rebind();
        }

        // After Update: triggers the host's graph knows move the state; the state's clock runs on scaled time.
        internal static void UpdateAll(float unscaledDt)
        {
            live.RemoveAll(a => a.m_Destroyed);
            foreach (var a in live.ToArray())
            {
                if (!a.isActiveAndEnabled) continue;
                foreach (var p in new List<string>(a.m_Params.Keys))
                    if (a.m_Params[p] is true && HostMedia.TriggerStates.TryGetValue(p, out var state))
                    {
                        a.m_Params[p] = false;
                        a.m_State = state;
                    }
            }
        }
        internal static void ResetAll() => live.Clear();
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
        public float length => HostMedia.LengthOf(name, HostMedia.DefaultClipLength);
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static float volume { get => s_Volume; set => s_Volume = value; }
        // While paused no source advances; their isPlaying stays as it was.
        public static bool pause { get; set; }
        internal static void ResetStatic() { s_Volume = 1f; pause = false; }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();
        AudioClip m_Clip;
        bool m_Playing, m_Paused, m_Blanked;
        float m_Time, m_Volume = 1f, m_Pitch = 1f, m_SpatialBlend;

        public AudioClip clip
        {
            get { FillBlanks(); return m_Clip; }
            set { FillBlanks(); if (m_Clip == value) return; Stop(); m_Clip = value; }  // a new clip stops the old one
        }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
        public bool isPlaying => m_Playing && !m_Paused;

        // Play resumes a paused source, otherwise starts the clip from its beginning.
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            if (m_Playing && m_Paused) { m_Paused = false; return; }
            m_Playing = true; m_Paused = false; m_Time = 0f;
            if (!playing.Contains(this)) playing.Add(this);
        }
        public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; playing.Remove(this); }
        public void Pause() { if (m_Playing) m_Paused = true; }

        // A source on a host placeholder holds a blank clip, as the prefab it stands for would.
        void FillBlanks()
        {
            if (m_Blanked || m_GameObject == null || !m_GameObject.isPlaceholder) return;
            m_Blanked = true;
            if (m_Clip == null) m_Clip = new AudioClip { name = "clip" };
        }

        internal override void OnHierarchyActivated()
        {
            base.OnHierarchyActivated();
            FillBlanks();
            if (m_Enabled && playOnAwake && m_Clip != null) Play();
        }
        internal override void OnHierarchyDeactivated() => Stop();
        internal override void OnEnabledChanged(bool on)
        {
            if (!on) Stop();
            else if (playOnAwake && clip != null) Play();
        }
        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            m_Playing = m_Paused = false; m_Time = 0f;
        }

        // Audio runs on real time (unscaled), faster or slower with the pitch; a looping clip wraps round.
        internal static void UpdateAll(float unscaledDt)
        {
            if (AudioListener.pause) return;
            foreach (var s in playing.ToArray())
            {
                if (s.m_Destroyed || !s.m_Playing) { playing.Remove(s); continue; }
                if (s.m_Paused) continue;
                float len = s.m_Clip != null ? s.m_Clip.length : 0f;
                s.m_Time += unscaledDt * Mathf.Abs(s.m_Pitch);
                if (s.m_Time < len) continue;
                if (s.loop && len > 0f) s.m_Time %= len;
                else s.Stop();
            }
        }
        internal static void ResetAll() { playing.Clear(); AudioListener.ResetStatic(); }
    }
}
