// Stand-in for Unity's rendering types (Light, Renderer, Mesh, Material, RenderTexture, Graphics, Gizmos): values kept, nothing drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5,
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3,
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2,
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        // Renderers that hold their own copies of their materials (kept outside the component, so
        // a copy made by Instantiate makes its own on first read).
        static readonly ConditionalWeakTable<Renderer, object> s_Instanced = new ConditionalWeakTable<Renderer, object>();

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                else m_Materials = (Material[])m_Materials.Clone();
                m_Materials[0] = value;
            }
        }

        /// <summary>As in Unity, the first read makes this renderer its own copies of the shared
        /// materials, so changing them affects this renderer only.</summary>
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; MarkInstanced(); }
        }

        void MarkInstanced()
        {
            s_Instanced.Remove(this);
            s_Instanced.Add(this, this);
        }

        void Instance()
        {
            if (s_Instanced.TryGetValue(this, out object unused)) return;
            MarkInstanced();
            var copies = new Material[m_Materials.Length];
            for (int i = 0; i < copies.Length; i++)
                copies[i] = m_Materials[i] != null ? new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" } : null;
            m_Materials = copies;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh mesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
        }

        /// <summary>Per vertex: the normalized sum of the area-weighted normals of the triangles
        /// using it (clockwise front faces: Cross(b - a, c - a)).</summary>
        public void RecalculateNormals()
        {
            var result = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                result[a] += n;
                result[b] += n;
                result[c] += n;
            }
            for (int i = 0; i < result.Length; i++) result[i] = result[i].normalized;
            normals = result;
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 lo = vertices[0], hi = vertices[0];
            foreach (Vector3 v in vertices)
            {
                lo = Vector3.Min(lo, v);
                hi = Vector3.Max(hi, v);
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class Material : Object
    {
        // Property values by name (Instantiate's copier gives a clone its own copy).
        Dictionary<string, object> m_Values = new Dictionary<string, object>();

        /// <summary>A blank material (what a placeholder asset loads as).</summary>
        public Material() { }

        public Material(Material source)
        {
            if ((object)source == null) return;
            name = source.name;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        public void SetFloat(string propertyName, float value) { m_Values[propertyName] = value; }
        public void SetColor(string propertyName, Color value) { m_Values[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { m_Values[propertyName] = value; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture();
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static partial class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
