// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip, VideoRenderMode): not Unity's code, written
// from the game's calls. Nothing is decoded: Play prepares the clip (prepareCompleted on the next frame),
// then plays it for the clip's length of real time and raises loopPointReached at its end, as Unity does.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public class VideoClip : Object
    {
        internal VideoClip() { }
        // A placeholder's length comes from StandIn.HostMedia (Lengths by name, else DefaultClipLength).
        public double length => HostMedia.LengthOf(name, HostMedia.DefaultClipLength);
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        static readonly List<VideoPlayer> busy = new List<VideoPlayer>();
        VideoClip m_Clip;
        bool m_Preparing, m_Prepared, m_Playing, m_Blanked;
        int m_PrepareFrame;
        double m_Time;

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        // Raised by Unity when a source cannot be read; a placeholder clip always can.
        public event ErrorEventHandler errorReceived;

        public VideoClip clip
        {
            get { FillBlanks(); return m_Clip; }
            set { FillBlanks(); if (m_Clip == value) return; Halt(); m_Clip = value; }  // a new source must be prepared again
        }
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.CameraFarPlane;
        RenderTexture m_Target;
        public RenderTexture targetTexture { get { FillBlanks(); return m_Target; } set { FillBlanks(); m_Target = value; } }
        public bool isPrepared => m_Prepared;

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("VideoPlayer.Play: the VideoPlayer is disabled"); return; }
            if (clip == null) return;
            if (m_Prepared) m_Playing = true;
            else if (!m_Preparing) { m_Preparing = true; m_PrepareFrame = BetweenFrames() ? Time.frameCount - 1 : Time.frameCount; }
            if (!busy.Contains(this)) busy.Add(this);
        }

        // Called from the host between two frames (no time has passed since the last frame's update), the
        // next frame is the one about to run; called from game code inside frame N, it is frame N + 1.
        static int s_LastFrame = -1;
        static float s_LastRealtime;
        static bool BetweenFrames() => s_LastFrame == Time.frameCount - 1 && Time.realtimeSinceStartup == s_LastRealtime;

        void Halt() { m_Preparing = m_Prepared = m_Playing = false; m_Time = 0; busy.Remove(this); }

        // A player on a host placeholder holds a blank clip and render texture, as the prefab it stands for would.
        void FillBlanks()
        {
            if (m_Blanked || m_GameObject == null || !m_GameObject.isPlaceholder) return;
            m_Blanked = true;
            if (m_Clip == null) m_Clip = new VideoClip { name = "clip" };
            if (m_Target == null) { m_Target = new RenderTexture { name = "targetTexture" }; renderMode = VideoRenderMode.RenderTexture; }
        }

        internal override void OnHierarchyActivated()
        {
            base.OnHierarchyActivated();
            FillBlanks();
            if (m_Enabled && m_Clip != null) Play();  // Play On Awake, Unity's default for a VideoPlayer
        }
        internal override void OnHierarchyDeactivated() => Halt();
        internal override void OnEnabledChanged(bool on)
        {
            if (!on) Halt();
            else if (clip != null) Play();
        }
        // A clone starts unprepared, with no subscribers (events are not serialized).
        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            prepareCompleted = null; loopPointReached = null; errorReceived = null;
            m_Preparing = m_Prepared = m_Playing = false; m_Time = 0;
        }

        void Raise(EventHandler handler)
        {
            try { handler?.Invoke(this); }
            catch (Exception ex) { Engine.Report(ex); }
        }

        // After Update: finish preparing (one frame after Play), then advance playback on real time.
        static void UpdateAll(float unscaledDt)
        {
            s_LastFrame = Time.frameCount; s_LastRealtime = Time.realtimeSinceStartup;
            foreach (var v in busy.ToArray())
            {
                if (v.m_Destroyed || !v.isActiveAndEnabled) { v.Halt(); continue; }
                if (v.m_Preparing)
                {
                    if (Time.frameCount <= v.m_PrepareFrame) continue;
                    v.m_Preparing = false; v.m_Prepared = true; v.m_Playing = true; v.m_Time = 0;
                    v.Raise(v.prepareCompleted);
                    continue;
                }
                if (!v.m_Playing) { busy.Remove(v); continue; }
                var c = v.m_Clip;
                double len = c != null ? c.length : 0;
                v.m_Time += unscaledDt;
                if (v.m_Time < len) continue;
                if (v.isLooping && len > 0) v.m_Time %= len;
                else { v.m_Playing = false; v.m_Time = 0; busy.Remove(v); }
                v.Raise(v.loopPointReached);
            }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.AfterUpdate += UpdateAll;
            Engine.ResetHooks += () => { busy.Clear(); s_LastFrame = -1; s_LastRealtime = 0; };
        }
    }
}
