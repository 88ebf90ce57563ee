// Stand-in for the Unity engine's render data: renderers, meshes, materials, textures and gizmo
// lines are kept and can be read, but nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_enabled = true;
        internal Material sharedMaterial;
        [NonSerialized] bool m_ownsMaterial;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        /// <summary>Unity's rule: the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_ownsMaterial)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    m_ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_ownsMaterial = false; }
        }

        /// <summary>The world box of the mesh (or a unit box), moved and scaled by the transform; rotation is ignored.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, scale);
                return new Bounds(transform.position + Vector3.Scale(local.center, scale),
                    new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        internal Mesh sharedMesh;
        [NonSerialized] bool m_ownsMesh;

        /// <summary>As in Unity, a mesh that came with a copied object is copied on the first read.</summary>
        public Mesh mesh
        {
            get
            {
                // With no mesh assigned this gives null, whereas Unity's MeshFilter.mesh makes a
                // new empty mesh, assigns it and returns it.
                if (!m_ownsMesh && sharedMesh != null)
                {
                    sharedMesh = new Mesh(sharedMesh);
                    m_ownsMesh = true;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; m_ownsMesh = true; }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
        Vector2[] m_uv = new Vector2[0];
        int[] m_triangles = new int[0];
        Bounds m_bounds;

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_vertices = source.m_vertices;
            m_normals = source.m_normals;
            m_uv = source.m_uv;
            m_triangles = source.m_triangles;
            m_bounds = source.m_bounds;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }
        public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
        /// <summary>
        /// No check that the indices fall within the vertices and no bounds recalculation here;
        /// Unity does both when triangles are assigned, and it refuses indices that point past the
        /// vertex array.
        /// </summary>
        public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
        public Vector3[] normals { internal get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
        public Bounds bounds { get { return m_bounds; } }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_uv = new Vector2[0];
            m_triangles = new int[0];
            m_bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { m_bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            m_bounds = b;
        }
    }

    public class Material : Object
    {
        Color m_color = Color.white;
        Texture m_mainTexture;
        int m_renderQueue = 2000;

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            m_color = source.m_color;
            m_mainTexture = source.m_mainTexture;
            m_renderQueue = source.m_renderQueue;
        }

        public Color color { get { return m_color; } set { m_color = value; } }
        public Texture mainTexture { get { return m_mainTexture; } internal set { m_mainTexture = value; } }
        public int renderQueue { get { return m_renderQueue; } set { m_renderQueue = value; } }
    }

    public class Texture : Object
    {
        internal int m_width, m_height;

        internal Texture() { }

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_pixels;  // null while blank: every pixel opaque white

        public Texture2D(int width, int height) { m_width = width; m_height = height; }

        public Color GetPixel(int x, int y)
        {
            if (m_pixels == null) return Color.white;
            // Out-of-range coordinates are always clamped to the edge here; Unity clamps or
            // repeats them according to the texture's wrap mode, and that mode is Repeat by
            // default.
            return m_pixels[Clamp(y, m_height) * m_width + Clamp(x, m_width)];
        }

        /// <summary>Takes the nearest pixel.</summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_width), (int)(v * m_height)); }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_pixels == null)
            {
                m_pixels = new Color[m_width * m_height];
                for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white;
            }
            if (x >= 0 && x < m_width && y >= 0 && y < m_height) m_pixels[y * m_width + x] = color;
        }

        static int Clamp(int i, int count) { return i < 0 ? 0 : (i >= count ? count - 1 : i); }
    }

    public static class Gizmos
    {
        static Color s_color = Color.white;
        /// <summary>The lines drawn this frame, with their colour; the Engine clears them before OnDrawGizmos.</summary>
        internal static readonly List<(Vector3 from, Vector3 to, Color color)> s_lines = new List<(Vector3 from, Vector3 to, Color color)>();

        public static Color color { internal get { return s_color; } set { s_color = value; } }

        public static void DrawLine(Vector3 from, Vector3 to) { s_lines.Add((from, to, s_color)); }
    }
}
