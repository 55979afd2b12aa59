// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
// The host or a test feeds input: Input.mousePosition (settable), Input.SetMouseButton, Input.SetTouches (the touches of the
// next frame; they are cleared at the end of each frame), Input.SetKey, Input.SetAxis.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }
    public enum IMECompositionMode { Auto, On, Off }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public TouchType type { get; set; }
    }

    public static partial class Input
    {
        static List<Touch> s_Touches = new List<Touch>();
        static bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static void Reset()
        {
            s_Touches.Clear(); s_Mouse = new bool[3]; s_MouseDown = new bool[3]; s_MouseUp = new bool[3];
            s_Keys.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear(); s_Axes.Clear();
            mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; inputString = ""; compositionString = "";
        }
        internal static void EndFrame()
        {
            s_Touches.Clear(); Array.Clear(s_MouseDown, 0, 3); Array.Clear(s_MouseUp, 0, 3);
            s_KeysDown.Clear(); s_KeysUp.Clear(); mouseScrollDelta = Vector2.zero; inputString = "";
        }
        public static void SetTouches(params Touch[] touches) { s_Touches.Clear(); s_Touches.AddRange(touches); }
        public static void SetMouseButton(int button, bool down)
        {
            if (s_Mouse[button] == down) return;
            s_Mouse[button] = down; if (down) s_MouseDown[button] = true; else s_MouseUp[button] = true;
        }
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? !s_Keys.Add(key) : !s_Keys.Remove(key)) return;
            (down ? s_KeysDown : s_KeysUp).Add(key);
        }
        public static void SetAxis(string axis, float value) { s_Axes[axis] = value; }

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent { get { return true; } }
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool GetMouseButton(int b) { return s_Mouse[b]; }
        public static bool GetMouseButtonDown(int b) { return s_MouseDown[b]; }
        public static bool GetMouseButtonUp(int b) { return s_MouseUp[b]; }
        public static bool GetKey(KeyCode k) { return s_Keys.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return s_KeysDown.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return s_KeysUp.Contains(k); }
        static KeyCode Code(string n) { KeyCode k; return n != null && n.Length == 1 ? (KeyCode)char.ToLowerInvariant(n[0]) : Enum.TryParse(n, true, out k) ? k : n == "escape" ? KeyCode.Escape : KeyCode.None; }
        public static bool GetKey(string n) { return GetKey(Code(n)); }
        public static bool GetKeyDown(string n) { return GetKeyDown(Code(n)); }
        public static bool GetKeyUp(string n) { return GetKeyUp(Code(n)); }
        public static bool GetButton(string n) { return n == "Fire1" ? s_Mouse[0] : false; }
        public static bool GetButtonDown(string n) { return n == "Fire1" ? s_MouseDown[0] : false; }
        public static bool GetButtonUp(string n) { return n == "Fire1" ? s_MouseUp[0] : false; }
        public static float GetAxis(string n) { float v; return s_Axes.TryGetValue(n, out v) ? v : 0; }
        public static float GetAxisRaw(string n) { float v = GetAxis(n); return v > 0 ? 1 : v < 0 ? -1 : 0; }
        public static bool anyKey { get { return s_Keys.Count > 0 || s_Mouse[0] || s_Mouse[1] || s_Mouse[2]; } }
        public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_MouseDown[0] || s_MouseDown[1] || s_MouseDown[2]; } }
        public static string inputString { get; set; } = "";
        public static string compositionString { get; set; } = "";
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }
        public static Vector3 acceleration { get; set; }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static void ResetInputAxes() { s_Axes.Clear(); }
    }
}
