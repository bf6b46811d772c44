// Stand-in for the engine's input (UnityEngine.Input, Touch, TouchPhase, KeyCode, TouchScreenKeyboard). There is no
// screen: no touches. Keys and the named buttons of the engine's input settings are what the start presses
// (Press, PressKey): down (or up) for one frame, the frame after the press, with the axis value given for the button
// (its side); EngineLoop.Step clears them at that frame's end (after Update and LateUpdate), and ResetInputAxes
// clears them at once, as the engine does.
using System.Collections.Generic;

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
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>the start's press of a named button: down (or, up=true, released) in the next frame, its axis at
        /// the given value (above 0 the positive side) for that frame</summary>
        public static void Press(string buttonName, float axis, bool up)
        {
            (up ? buttonsUp : buttonsDown).Add(buttonName);
            axes[buttonName] = up ? 0f : axis;
        }
        /// <summary>the start's press of a key: down in the next frame</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        /// <summary>the frame is over (EngineLoop.Step): what was pressed for it is cleared</summary>
        internal static void EndFrame() { ResetInputAxes(); }

        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return none; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonsDown.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static void ResetInputAxes() { buttonsDown.Clear(); buttonsUp.Clear(); axes.Clear(); keysDown.Clear(); }
    }

    public class TouchScreenKeyboard
    {
        public static bool visible { get { return false; } }
    }
}
