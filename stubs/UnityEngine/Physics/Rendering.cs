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
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        // Renderers that hold their own copies of their materials (kept outside the component, so
        // a copy made by Instantiate makes its own on first read).
        static readonly ConditionalWeakTable<Renderer, object> s_Instanced = new ConditionalWeakTable<Renderer, object>();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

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

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>As in Unity, the first read makes this renderer its own copies of the shared
        /// materials, so changing them affects this renderer only.</summary>
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; MarkInstanced(); }
        }

        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; MarkInstanced(); }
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

        public Mesh sharedMesh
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
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            colors = new Color[0];
        }

        /// <summary>One upward normal per vertex (nothing is lit here).</summary>
        public void RecalculateNormals()
        {
            var result = new Vector3[vertices.Length];
            for (int i = 0; i < result.Length; i++) result[i] = Vector3.up;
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
        // Property values by name. Copied before the first write in a clone, so a material made
        // by Instantiate never shares its original's values.
        Dictionary<string, object> m_Values = new Dictionary<string, object>();
        Material m_ValuesOwner;

        /// <summary>A blank material (what a placeholder asset loads as).</summary>
        public Material() { m_ValuesOwner = this; }

        public Material(Material source)
        {
            m_ValuesOwner = this;
            if ((object)source == null) return;
            name = source.name;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        Dictionary<string, object> Writable()
        {
            if (!ReferenceEquals(m_ValuesOwner, this))
            {
                m_Values = new Dictionary<string, object>(m_Values);
                m_ValuesOwner = this;
            }
            return m_Values;
        }

        T Read<T>(string propertyName, T fallback)
        {
            return m_Values.TryGetValue(propertyName, out object value) && value is T typed ? typed : fallback;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string propertyName, float value) { Writable()[propertyName] = value; }
        public float GetFloat(string propertyName) { return Read(propertyName, 0f); }
        public void SetColor(string propertyName, Color value) { Writable()[propertyName] = value; }
        public Color GetColor(string propertyName) { return Read(propertyName, Color.white); }
        public void SetVector(string propertyName, Vector4 value) { Writable()[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return Read(propertyName, Vector4.zero); }
        public void SetTexture(string propertyName, Texture value) { Writable()[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Read<Texture>(propertyName, null); }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() { }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        public bool Create() { return true; }
        public void Release() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height, depthBuffer);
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
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
