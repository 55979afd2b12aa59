// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
// The host or a test feeds input: Input.mousePosition (settable), Input.SetMouseButton(button, down) and
// Input.SetTouches(...) (the touches of the coming frame; they are cleared at the end of each frame).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        static List<Touch> s_Touches = new List<Touch>();
        static bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        internal static void Reset() { s_Touches.Clear(); s_Mouse = new bool[3]; s_MouseDown = new bool[3]; s_MouseUp = new bool[3]; mousePosition = Vector3.zero; }
        internal static void EndFrame() { s_Touches.Clear(); Array.Clear(s_MouseDown, 0, 3); Array.Clear(s_MouseUp, 0, 3); }
        public static void SetTouches(params Touch[] touches) { s_Touches.Clear(); s_Touches.AddRange(touches); }
        public static void SetMouseButton(int button, bool down)
        {
            if (s_Mouse[button] == down) return;
            s_Mouse[button] = down; if (down) s_MouseDown[button] = true; else s_MouseUp[button] = true;
        }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int b) { return s_Mouse[b]; }
        public static bool GetMouseButtonDown(int b) { return s_MouseDown[b]; }
        public static bool GetMouseButtonUp(int b) { return s_MouseUp[b]; }
    }
}
