// Stands in for the Unity engine: UnityEngine.Bounds, an axis-aligned box given by its center and extents.
namespace UnityEngine {
    public struct Bounds {
        Vector3 m_center;
        Vector3 m_extents;

        internal Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

        public Vector3 center { get { return m_center; } }
        public Vector3 size { get { return m_extents * 2f; } }
        internal Vector3 extents { get { return m_extents; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        internal void Encapsulate(Vector3 point) {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z));
            hi = new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z));
            m_center = (lo + hi) * 0.5f;
            m_extents = (hi - lo) * 0.5f;
        }

        internal void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }

        internal bool Intersects(Bounds b) {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y
                && min.z <= b.max.z && max.z >= b.min.z;
        }
    }
}
