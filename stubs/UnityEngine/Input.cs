// Stand-in for the Unity engine's Input: no device; a key or pointer state is fed by a test's own call.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static int s_keyFrame = -1;

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            s_keysDown.Add(key);
            s_keyFrame = Engine.s_frame + 1;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.s_frame == s_keyFrame && s_keysDown.Contains(key);
        }

        static int s_pressFrame = -1;
        static int s_releaseFrame = -1;
        static Vector3 s_pointerPosition;

        public static Vector3 mousePosition
        {
            get { return s_pointerPosition; }
        }

        /// <summary>Puts the pointer down at a screen position from the next frame until
        /// ReleasePointer.</summary>
        public static void PressPointer(float x, float y)
        {
            s_pointerPosition = new Vector3(x, y, 0f);
            s_pressFrame = Engine.s_frame + 1;
            s_releaseFrame = int.MaxValue;
        }

        public static void ReleasePointer()
        {
            if (s_releaseFrame == int.MaxValue)
                s_releaseFrame = Engine.s_frame + 1;
        }

        /// <summary>Holds the pointer down at a screen position for the next frame only.</summary>
        public static void Tap(float x = 0f, float y = 0f)
        {
            s_pointerPosition = new Vector3(x, y, 0f);
            s_pressFrame = Engine.s_frame + 1;
            s_releaseFrame = Engine.s_frame + 2;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Engine.s_frame >= s_pressFrame && Engine.s_frame < s_releaseFrame;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.s_frame == s_pressFrame;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Engine.s_frame == s_releaseFrame;
        }

        internal static void Clear()
        {
            s_keysDown.Clear();
            s_keyFrame = -1;
            s_pressFrame = -1;
            s_releaseFrame = -1;
            s_pointerPosition = Vector3.zero;
        }
    }
}
