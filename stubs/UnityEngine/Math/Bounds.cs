// Stand-in for Unity's Bounds: an axis-aligned box (Collider.bounds), written from the callers.
namespace UnityEngine
{
    public struct Bounds
    {
        readonly Vector3 m_Min, m_Max;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Min = center - size * 0.5f;
            m_Max = center + size * 0.5f;
        }

        /// <summary>True when the boxes overlap or touch.</summary>
        public bool Intersects(Bounds other)
            => m_Min.x <= other.m_Max.x && other.m_Min.x <= m_Max.x
            && m_Min.y <= other.m_Max.y && other.m_Min.y <= m_Max.y
            && m_Min.z <= other.m_Max.z && other.m_Min.z <= m_Max.z;
    }
}
