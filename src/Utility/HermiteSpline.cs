using UnityEngine;

namespace DalreDex.Utility
{
    /// <summary>
    /// Cubic Hermite curve between two points, with a tangent at each end. t runs from 0 to 1:
    /// Evaluate(0) is point 0 and Evaluate(1) is point 1.
    /// </summary>
    public class HermiteSpline
    {
        private Vector2[] m_Tangent;
        private Vector2[] m_ControlPoints;
        private bool m_LengthCalculated;
        private float m_Length;

        public HermiteSpline()
        {
            m_Tangent = new Vector2[2];
            m_ControlPoints = new Vector2[2];
            m_LengthCalculated = false;
            m_Length = 0.0f;
        }

        /// <summary>
        /// The argument order differs from the storage order: tangent, point, point, tangent.
        /// </summary>
        public void SetPoints(Vector2 a_Tangent0, Vector2 a_ControlPoint0,
                              Vector2 a_ControlPoint1, Vector2 a_Tangent1)
        {
            m_Tangent[0] = a_Tangent0;
            m_Tangent[1] = a_Tangent1;

            m_ControlPoints[0] = a_ControlPoint0;
            m_ControlPoints[1] = a_ControlPoint1;
            // New points invalidate the cached length.
            m_LengthCalculated = false;
            m_Length = 0.0f;
        }

        public float GetLength(int a_NumberOfSubdivisions = 128)
        {
            // The cache ignores the subdivision count. The first call's count fixes the length
            // until SetPoints runs again.
            if (m_LengthCalculated)
            {
                return m_Length;
            }

            m_Length = 0.0f;

            Vector2 lastPoint = Evaluate(0);
            // Sums chord lengths along a polyline, which slightly underestimates the true arc
            // length. More subdivisions bring it closer.
            for (int i = 1; i <= a_NumberOfSubdivisions; ++i)
            {
                Vector2 vec = Evaluate((float)i / (float)a_NumberOfSubdivisions);
                m_Length += (vec - lastPoint).magnitude;
                lastPoint = vec;
            }

            m_LengthCalculated = true;
            return m_Length;
        }

        public Vector2 GetDirection(float a_Time)
        {
            Vector2 curPoint = Evaluate(a_Time);
            // A backward difference with step 0.01. At t = 0 it samples t = -0.01, on the curve's
            // extrapolation. A zero-length difference normalizes to the zero vector.
            Vector2 lastPoint = Evaluate(a_Time - 0.01f);
            Vector2 dir = (curPoint - lastPoint).normalized;
            return dir;
        }

        public Vector2 Evaluate(float a_Time)
        {
            float t2 = a_Time * a_Time;               // t^2
            float t3 = a_Time * a_Time * a_Time;      // t^3

            // The names don't follow the usual Hermite order, but each weight is paired with the
            // right term below.
            float h00 = 2 * t3 - 3 * t2 + 1;          // calculate basis function 1
            float h10 = -2 * t3 + 3 * t2;             // calculate basis function 2
            float h01 = t3 - 2 * t2 + a_Time;         // calculate basis function 3
            float h11 = t3 - t2;                      // calculate basis function 4

            Vector2 value = m_ControlPoints[0] * h00 + m_ControlPoints[1] * h10 + m_Tangent[0] * h01 + m_Tangent[1] * h11;  // multiply and sum all funtions together to build the interpolated point along the curve.
            return value;
        }

        public Vector2 GetPoint(int a_Point)
        {
            // Only 0 and 1 are valid indices. Anything else throws IndexOutOfRangeException.
            return m_ControlPoints[a_Point];
        }
    }
}
