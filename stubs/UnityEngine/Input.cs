// Stand-in for the Unity engine's input: what the host set for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { A, D, S, W, Delete, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        Vector2 m_position, m_deltaPosition;
        TouchPhase m_phase;

        public Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            m_position = position;
            m_deltaPosition = deltaPosition;
            m_phase = phase;
        }

        public Vector2 position { get { return m_position; } }
        public Vector2 deltaPosition { get { return m_deltaPosition; } }
        public TouchPhase phase { get { return m_phase; } }
    }

    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static bool s_mouseDown, s_mouseUp;
        internal static float s_scroll;
        internal static Touch[] s_touches = new Touch[0];
        internal static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        /// <summary>
        /// Only the left button (0) is ever reported; other buttons give false here, while Unity
        /// reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
        /// <summary>
        /// Any other axis name gives 0 here; Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? s_scroll : 0.0f; }
        public static bool GetKey(KeyCode key) { return s_keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        /// <summary>Presses, releases, scrolls and touches last one frame; held keys and the mouse position stay.</summary>
        internal static void EndFrame()
        {
            s_mouseDown = s_mouseUp = false;
            s_scroll = 0;
            s_touches = new Touch[0];
            s_keysDown.Clear();
        }
    }
}
