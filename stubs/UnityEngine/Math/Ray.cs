// Stand-in for Unity's Ray: an origin and a normalized direction.
using System.Globalization;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get => m_Origin;
            set => m_Origin = value;
        }

        /// <summary>Always normalized (setting it normalizes the value).</summary>
        public Vector3 direction
        {
            get => m_Direction;
            set => m_Direction = value.normalized;
        }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;

        public override string ToString() => ToString("F1");

        public string ToString(string format)
            => "Origin: " + m_Origin.ToString(format) + ", Dir: " + m_Direction.ToString(format);
    }
}
