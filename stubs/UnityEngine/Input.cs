// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
// The host or a test feeds input: Input.mousePosition (settable) and Input.SetTouches(...) (the touches of the
// coming frame; they are cleared at the end of each frame).
using System.Collections.Generic;
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        static List<Touch> s_Touches = new List<Touch>();
        internal static void Reset() { s_Touches.Clear(); mousePosition = Vector3.zero; }
        internal static void EndFrame() { s_Touches.Clear(); }
        public static void SetTouches(params Touch[] touches) { s_Touches.Clear(); s_Touches.AddRange(touches); }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Vector3 mousePosition { get; set; }
    }
}
