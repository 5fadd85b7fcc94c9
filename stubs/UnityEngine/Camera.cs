// Stand-in for Unity's Camera and Screen: not Unity's code, written from the game's calls. Nothing renders; the camera
// converts between screen pixels and world space from its transform, projection and the host-set screen size.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public Camera() { cameras.Add(this); }

        // The first enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c.m_Destroyed);
                return cameras.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int scaledPixelWidth => Screen.width;
        public int scaledPixelHeight => Screen.height;
        float Aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
        // half the view's height at distance z in front of the camera
        float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360) * z;

        // x, y in pixels from the bottom left; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            var local = new Vector3((p.x / Screen.width * 2 - 1) * h * Aspect, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3((local.x / (h * Aspect) + 1) / 2 * Screen.width, (local.y / h + 1) / 2 * Screen.height, local.z);
        }
        // From the near plane: along the camera's forward (orthographic) or away from the camera's position (perspective).
        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
        }
        internal static void Reset() => cameras.Clear();
    }

    static class CameraInit
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Run() => Engine.ResetHooks += () => { Camera.Reset(); Screen.Reset(); };
    }

    // width/height are set by the host (default 1920x1080); SetResolution changes them as in a player.
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
    }
}
