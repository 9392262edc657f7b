// Stand-in for Unity's Input, KeyCode and Touch: there is no input device. Whoever drives the frames may press a key
// or a mouse button for the next frame (the frame loop lets it go at that frame's end); otherwise nothing is down.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();

        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseButtonsDown.Contains(button);
        public static float GetAxis(string axisName) => 0f;

        /// <summary>Presses the key for the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>Presses the mouse button for the next frame.</summary>
        public static void PressMouseButton(int button) => mouseButtonsDown.Add(button);

        internal static void Release()
        {
            keysDown.Clear();
            mouseButtonsDown.Clear();
        }
    }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; }
    }
}
