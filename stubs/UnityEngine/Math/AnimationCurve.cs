// Stand-in for Unity's AnimationCurve: the one curve the game makes, an ease-in-out between two points.
namespace UnityEngine
{
    public class AnimationCurve
    {
        float m_StartTime, m_StartValue, m_EndTime, m_EndValue;

        /// <summary>Flat at both ends: from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve { m_StartTime = timeStart, m_StartValue = valueStart, m_EndTime = timeEnd, m_EndValue = valueEnd };

        /// <summary>The start value before the start, the end value after the end, and between them
        /// the cubic 3s² - 2s³ of the share s of the time gone.</summary>
        public float Evaluate(float time)
        {
            if (time <= m_StartTime || m_EndTime <= m_StartTime) return m_StartValue;
            if (time >= m_EndTime) return m_EndValue;
            float s = (time - m_StartTime) / (m_EndTime - m_StartTime);
            return m_StartValue + (m_EndValue - m_StartValue) * s * s * (3f - 2f * s);
        }
    }
}
