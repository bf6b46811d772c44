// Stand-in for the engine's input (UnityEngine.Input, Touch, TouchPhase, KeyCode, TouchScreenKeyboard). There is no
// screen or keyboard here: no touches, no keys, no axes; the program is driven through the UI objects instead.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly Touch[] none = new Touch[0];

        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return none; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool anyKeyDown { get { return false; } }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
        public static void ResetInputAxes() { }
    }

    public class TouchScreenKeyboard
    {
        public static bool visible { get { return false; } }
    }
}
