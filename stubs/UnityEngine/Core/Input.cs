// Stand-in for the Unity engine: Input, the mouse, touch and key state that the host sets for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 mousePos;
        internal static bool[] mouseHeld = new bool[3];
        internal static bool[] mouseDown = new bool[3];
        internal static bool[] mouseUp = new bool[3];
        internal static Touch[] currentTouches = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return mousePos; } }

        public static bool mousePresent { get { return true; } }

        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseHeld[button]; }

        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseDown[button]; }

        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && mouseUp[button]; }

        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

        public static int touchCount { get { return currentTouches.Length; } }

        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // Called by the frame loop after a frame: presses and releases last one frame.
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
            keysDown.Clear();
            keysUp.Clear();
            var kept = new List<Touch>();
            foreach (var t in currentTouches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = Vector2.zero;
                kept.Add(s);
            }
            currentTouches = kept.ToArray();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }
}
