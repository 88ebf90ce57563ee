// Stand-in for the Unity engine's physics, kept plain: a collider is its world-space box, rays
// hit the nearest box, bodies move by their velocity and slow down until they rest, and boxes that
// start to overlap while a body moves raise the collision messages. No gravity, no contact solving.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_enabled = true;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>
        /// The physic material is dropped: the setter stores nothing, so friction and bounce never
        /// change, whereas Unity assigns it to the collider.
        /// </summary>
        public PhysicMaterial material { set { } }

        /// <summary>The world box around the object's mesh bounds, or around a unit box when it has no mesh.</summary>
        internal Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                // The box comes from the MeshFilter's mesh, or a unit box without one, whatever
                // the collider type; Unity takes the shape from the collider itself, such as a
                // MeshCollider's mesh.
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
                    world.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, corner)));
                }
                return world;
            }
        }
    }

    public class MeshCollider : Collider
    {
        /// <summary>
        /// Ignored: the collider keeps the same box either way, unlike Unity, where convex changes
        /// the collision shape.
        /// </summary>
        public bool convex { set { } }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        internal Vector3 m_velocity, m_angularVelocity;
        float m_mass = 1;
        bool m_isKinematic, m_useGravity = true;
        internal RigidbodyConstraints m_constraints;

        public Vector3 velocity { get { return m_velocity; } }
        public Vector3 angularVelocity { get { return m_angularVelocity; } }
        /// <summary>As in the engine, a mass never falls to zero or below: it keeps a very small positive minimum.</summary>
        public float mass { get { return m_mass; } set { m_mass = Mathf.Max(value, 1e-7f); } }
        public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
        /// <summary>
        /// The flag is only stored; Move never applies gravity, while Unity pulls a body with
        /// useGravity set down each physics step.
        /// </summary>
        public bool useGravity { get { return m_useGravity; } set { m_useGravity = value; } }
        public RigidbodyConstraints constraints { set { m_constraints = value; } }

        /// <summary>The change of velocity a push gives in each mode; a kinematic body takes none.</summary>
        Vector3 Change(Vector3 force, ForceMode mode)
        {
            if (m_isKinematic) return Vector3.zero;
            if (mode == ForceMode.Force) return force / m_mass * Time.fixedDeltaTime;
            if (mode == ForceMode.Acceleration) return force * Time.fixedDeltaTime;
            if (mode == ForceMode.Impulse) return force / m_mass;
            return force;
        }

        public void AddForce(Vector3 force, ForceMode mode) { m_velocity += Change(force, mode); }

        /// <summary>The mass stands in for the inertia.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { m_angularVelocity += Change(torque, mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return m_velocity + Vector3.Cross(m_angularVelocity, worldPoint - transform.position);
        }

        public bool IsSleeping() { return m_velocity.magnitude < 0.05f && m_angularVelocity.magnitude < 0.05f; }

        internal void Move(float dt)
        {
            if (m_isKinematic) { m_velocity = m_angularVelocity = Vector3.zero; return; }
            m_velocity = Free(m_velocity, RigidbodyConstraints.FreezePositionX);
            m_angularVelocity = Free(m_angularVelocity, RigidbodyConstraints.FreezeRotationX);
            transform.position += m_velocity * dt;
            float angle = m_angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, m_angularVelocity) * transform.rotation;
            // A fixed damping that Unity does not have: each step the speed shrinks by the factor
            // 1 - 2·dt (0.96 at dt 0.02), and below 0.05 it snaps to zero, so bodies halt even
            // with no drag set.
            m_velocity *= 1 - 2 * dt;
            m_angularVelocity *= 1 - 2 * dt;
            if (m_velocity.magnitude < 0.05f) m_velocity = Vector3.zero;
            if (m_angularVelocity.magnitude < 0.05f) m_angularVelocity = Vector3.zero;
        }

        /// <summary>Zeroes the parts of v that the constraints freeze; x is the flag of the x axis, y and z follow it.</summary>
        Vector3 Free(Vector3 v, RigidbodyConstraints x)
        {
            int c = (int)m_constraints, bit = (int)x;
            return new Vector3((c & bit) != 0 ? 0 : v.x, (c & bit * 2) != 0 ? 0 : v.y, (c & bit * 4) != 0 ? 0 : v.z);
        }
    }

    public struct RaycastHit
    {
        Collider m_collider;
        Vector3 m_point, m_normal;
        float m_distance;
        Vector2 m_textureCoord;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance, Vector2 textureCoord)
        {
            m_collider = collider;
            m_point = point;
            m_normal = normal;
            m_distance = distance;
            m_textureCoord = textureCoord;
        }

        public Collider collider { get { return m_collider; } }
        public Rigidbody rigidbody { get { return m_collider != null ? m_collider.GetComponent<Rigidbody>() : null; } }
        public Vector3 point { get { return m_point; } }
        internal Vector3 normal { get { return m_normal; } }
        public float distance { get { return m_distance; } }
        /// <summary>The point's x and y fractions across the box.</summary>
        public Vector2 textureCoord { get { return m_textureCoord; } }
    }

    public struct ContactPoint
    {
        Vector3 m_point, m_normal;

        internal ContactPoint(Vector3 point, Vector3 normal) { m_point = point; m_normal = normal; }

        internal Vector3 point { get { return m_point; } }
        public Vector3 normal { get { return m_normal; } }
    }

    /// <summary>What one side of a collision is told: the other collider and body.</summary>
    public class Collision
    {
        Collider m_collider;
        Vector3 m_relativeVelocity;
        ContactPoint[] m_contacts;

        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint contact)
        {
            m_collider = other;
            m_relativeVelocity = relativeVelocity;
            // Only one contact point is ever given, where Unity may report several.
            m_contacts = new ContactPoint[] { contact };
        }

        public Collider collider { get { return m_collider; } }
        public Rigidbody rigidbody { get { return m_collider.GetComponent<Rigidbody>(); } }
        public Vector3 relativeVelocity { get { return m_relativeVelocity; } }
        /// <summary>As in Unity 4, the relative velocity.</summary>
        public Vector3 impactForceSum { get { return m_relativeVelocity; } }
        public ContactPoint[] contacts { get { return m_contacts; } }
    }

    public static class Physics
    {
        /// <summary>Pairs of colliders whose boxes overlapped at the last step.</summary>
        internal static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

        // Unity's default: every layer but "Ignore Raycast" (2).
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        /// <summary>The nearest box the ray enters within the distance; a box holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3; i++)
                {
                    float o = Axis(origin, i), di = Axis(d, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
                    if (Mathf.Abs(di) < 1e-7f)
                    {
                        if (o < lo || o > hi) { far = -1; break; }
                        continue;
                    }
                    float t1 = (lo - o) / di, t2 = (hi - o) / di;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > near) { near = t1; axis = i; }
                    far = Mathf.Min(far, t2);
                }
                if (far < near || near < 0 || near > distance || (found && near >= hitInfo.distance)) continue;
                Vector3 point = origin + d * near;
                Vector3 normal = Vector3.zero;
                if (axis == 0) normal.x = d.x > 0 ? -1 : 1; else if (axis == 1) normal.y = d.y > 0 ? -1 : 1; else normal.z = d.z > 0 ? -1 : 1;
                Vector2 uv = new Vector2((point.x - b.min.x) / b.size.x, (point.y - b.min.y) / b.size.y);
                hitInfo = new RaycastHit(c, point, normal, near, uv);
                found = true;
            }
            return found;
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        /// <summary>The enabled colliders of active objects.</summary>
        static List<Collider> Colliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in Engine.s_objects)
                if (!go.m_destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is Collider && !c.m_destroyed && ((Collider)c).enabled) all.Add((Collider)c);
            return all;
        }

        /// <summary>One fixed step: bodies move and slow down, then overlaps that start send
        /// OnCollisionEnter to both objects, and overlaps that go on send OnCollisionStay.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.s_objects.ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null && go.activeInHierarchy) body.Move(dt);
            }
            List<Collider> all = Colliders();
            List<Bounds> boxes = all.ConvertAll(c => c.bounds);
            HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    if (a.gameObject == b.gameObject || (ra == null && rb == null) || !boxes[i].Intersects(boxes[j])) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    touching.Add(pair);
                    if (!Moving(ra) && !Moving(rb)) continue;
                    string message = s_touching.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter";
                    Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                    Vector3 normal, point;
                    Contact(boxes[i], boxes[j], out normal, out point);
                    Engine.SendMessage(a.gameObject, message, new Collision(b, vb - va, new ContactPoint(point, normal)));
                    Engine.SendMessage(b.gameObject, message, new Collision(a, va - vb, new ContactPoint(point, -normal)));
                }
            // No OnCollisionExit is sent for pairs that stop overlapping, though Unity sends it;
            // such a pair just drops out of s_touching, so a new overlap sends OnCollisionEnter
            // again.
            s_touching = touching;
        }

        static bool Moving(Rigidbody body) { return body != null && !body.isKinematic && !body.IsSleeping(); }

        /// <summary>The middle of the overlap, and the normal toward a along the x or y axis of least overlap.</summary>
        static void Contact(Bounds a, Bounds b, out Vector3 normal, out Vector3 point)
        {
            Vector3 lo = new Vector3(Mathf.Max(a.min.x, b.min.x), Mathf.Max(a.min.y, b.min.y), Mathf.Max(a.min.z, b.min.z));
            Vector3 hi = new Vector3(Mathf.Min(a.max.x, b.max.x), Mathf.Min(a.max.y, b.max.y), Mathf.Min(a.max.z, b.max.z));
            point = (lo + hi) * 0.5f;
            normal = Vector3.zero;
            // The normal lies only along x or y, never z, and ties choose y; Unity reports the
            // real surface normal.
            if (hi.x - lo.x < hi.y - lo.y) normal.x = a.center.x < b.center.x ? -1 : 1;
            else normal.y = a.center.y < b.center.y ? -1 : 1;
        }
    }
}
