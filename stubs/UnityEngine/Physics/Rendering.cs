// Stand-in for Unity's rendering types (Light, Renderer, Mesh, Material, RenderTexture, Graphics, Gizmos): calls taken, nothing drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Cube,
        Sphere,
    }

    public enum LightType
    {
        Directional,
    }

    // The shadow types the battle grid's light definitions name.
    public enum LightShadows
    {
        None,
    }

    /// <summary>The game sets up its lights; nothing is lit, so nothing is kept.</summary>
    public class Light : Behaviour
    {
        public LightType type { set { } }
        public Color color { set { } }
        public float intensity { set { } }
        public LightShadows shadows { set { } }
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

    /// <summary>Nothing is drawn, so the mesh given is not kept.</summary>
    public class MeshFilter : Component
    {
        public Mesh mesh { set { } }
    }

    /// <summary>Mesh data feeds only drawing, and nothing reads it back, so none is kept.</summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { set { } }
        public int[] triangles { set { } }
        public Vector2[] uv { set { } }

        public void Clear() { }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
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
