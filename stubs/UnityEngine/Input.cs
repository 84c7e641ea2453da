// Stand-in for Unity's Input (touches, mouse position, keys), Touch, TouchPhase and KeyCode.
// The host feeds each frame's input through BeginFrame.
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    // Only the keys the scripts ask for.
    public enum KeyCode
    {
        Escape,
        E,
        G,
        I,
        P,
        S,
        T
    }

    // One finger on the screen; positions are pixels from the bottom-left.
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static Touch[] touches = new Touch[0];
        private static KeyCode[] keysDown = new KeyCode[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];

        // Pixels from the bottom-left; follows the first touch and stays where it was last.
        public static Vector3 mousePosition { get; private set; }

        // True only in the frame the key went down.
        public static bool GetKeyDown(KeyCode key) => Array.IndexOf(keysDown, key) >= 0;

        // Input for the coming frame.
        internal static void BeginFrame(Touch[] frameTouches, KeyCode[] frameKeysDown)
        {
            touches = frameTouches;
            keysDown = frameKeysDown;
            if (touches.Length > 0)
            {
                mousePosition = touches[0].position;
            }
        }
    }
}
