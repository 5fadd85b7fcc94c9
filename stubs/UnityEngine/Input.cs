// Stand-in for Unity's Input, Touch and KeyCode: not Unity's code, written from the game's calls.
// The host sets the mouse and keys for the next frame (StandIn.HostInput); the Down/Up
// queries are computed from the change between the previous frame and this one.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only fingerId, position, deltaPosition and phase are held; Unity's Touch also has fields
    /// such as tapCount and deltaTime.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only a subset of Unity's key codes is declared, with Unity's values for those listed.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], prevButtons = new bool[3], nextButtons = new bool[3];
        static Vector3 nextMouse;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>
        /// Keys and mouse buttons are kept apart, so GetKey(KeyCode.Mouse0) is true only when the
        /// host sets that key, unlike Unity, where it follows mouse button 0.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !prevKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && prevKeys.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttons[button] && !prevButtons[button];
        public static bool GetMouseButtonUp(int button) => !buttons[button] && prevButtons[button];

        internal static void Set(KeyCode key, bool down) { if (down) nextKeys.Add(key); else nextKeys.Remove(key); }
        internal static void SetButton(int button, bool down) => nextButtons[button] = down;
        internal static void SetMouse(Vector3 p) => nextMouse = p;

        internal static void BeginFrame()
        {
            keys.Clear(); keys.UnionWith(nextKeys);
            for (int i = 0; i < 3; i++) buttons[i] = nextButtons[i];
            mousePosition = nextMouse;
        }
        internal static void EndFrame()
        {
            prevKeys.Clear(); prevKeys.UnionWith(keys);
            for (int i = 0; i < 3; i++) prevButtons[i] = buttons[i];
        }
        internal static void Reset()
        {
            keys.Clear(); prevKeys.Clear(); nextKeys.Clear();
            for (int i = 0; i < 3; i++) buttons[i] = prevButtons[i] = nextButtons[i] = false;
            nextMouse = mousePosition = Vector3.zero;
        }
    }
}

namespace StandIn
{
    using UnityEngine;

    /// <summary>Host side (not Unity API): what the player does, seen by the game from the next frame on.</summary>
    public static partial class HostInput
    {
        public static void Key(KeyCode key, bool down) => Input.Set(key, down);
        public static void MouseButton(int button, bool down) => Input.SetButton(button, down);
        public static void Mouse(float x, float y) => Input.SetMouse(new Vector3(x, y, 0));
    }
}
