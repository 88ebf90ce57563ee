// Stand-in for the Unity engine's camera: an orthographic view of the host's screen, placed by the
// camera's transform, with the conversions between screen, viewport and world points.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_orthographicSize = 5;

        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        public float pixelWidth { get { return Screen.s_width; } }
        public float pixelHeight { get { return Screen.s_height; } }

        [Obsolete("use Screen.width instead.")]
        public float GetScreenWidth() { return Screen.s_width; }
        [Obsolete("use Screen.height instead.")]
        public float GetScreenHeight() { return Screen.s_height; }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.s_objects)
                {
                    if (go.m_destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    foreach (Component c in go.m_components)
                        if (c is Camera && !c.m_destroyed && ((Camera)c).enabled) return (Camera)c;
                }
                return null;
            }
        }

        [Obsolete("use Camera.main instead.")]
        public static Camera mainCamera { get { return main; } }

        float halfWidth { get { return m_orthographicSize * pixelWidth / pixelHeight; } }

        /// <summary>The z of the point is its distance from the camera along the camera's forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x / pixelWidth * 2 - 1) * halfWidth, (position.y / pixelHeight * 2 - 1) * m_orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / halfWidth + 1) / 2 * pixelWidth, (local.y / m_orthographicSize + 1) / 2 * pixelHeight, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        /// <summary>From the camera plane at the screen point, along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.rotation * Vector3.forward);
        }
    }
}
