// Stand-in for Unity's Vector4: four floats (matrix columns, shader values, UI dimensions), written from the callers.
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        /// <summary>z and w are 0.</summary>
        public static implicit operator Vector4(Vector2 v) => new Vector4(v.x, v.y, 0f, 0f);
        /// <summary>Drops z and w.</summary>
        public static implicit operator Vector2(Vector4 v) => new Vector2(v.x, v.y);
    }
}
