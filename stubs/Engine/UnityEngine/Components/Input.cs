// Stand-in for Unity's Input, KeyCode and Touch: there is no input device, so no key, button or touch is ever down.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static float GetAxis(string axisName) => 0f;
    }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; }
    }
}
