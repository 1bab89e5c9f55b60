/*
 * Two-phase encounter start transition. For the first 0.25 seconds a circle grows from size 0 to 1
 * while its color goes from a quarter to full opacity. For the next 0.5 seconds the circle is
 * hidden and a color overlay fades from white to black. It reports done once 0.75 seconds in total
 * have elapsed.
 */
using UnityEngine;

namespace DalreDex.CameraSystem
{
    public class CameraTransitionEncounterStart : CameraTransitionBase
    {
        private float m_CurrentTime;
        private float m_CircleGrowDuration;
        private float m_FadeToBlackDuration;

        private Color m_CircleStartColor = new Color(1,1,1,0.25f);
        private Color m_CircleEndColor = new Color(1,1,1,1);

        private Color m_FadeToBlackStartColor = new Color(1.0f, 1.0f, 1.0f, 1);
        private Color m_FadeToBlackEndColor = new Color(0.0f, 0.0f, 0.0f, 1);

        public CameraTransitionEncounterStart()
        {
            m_CircleGrowDuration = 0.25f;
            m_FadeToBlackDuration = 0.5f;
            m_CurrentTime = 0.0f;
        }

        public override EUpdateResult Update(float a_DeltaTime)
        {
            m_CurrentTime += a_DeltaTime;
            // Circle Effect
            if (m_CurrentTime < m_CircleGrowDuration)
            {
                // For example, at 0.1 seconds the ratio is 0.4, giving size 0.4 and circle alpha
                // 0.25 + 0.75 * 0.4 = 0.55.
                float sizeAlpha = Mathf.Lerp(0, 1.0f, m_CurrentTime / m_CircleGrowDuration);
                Color circleColor = Color.Lerp(m_CircleStartColor, m_CircleEndColor, m_CurrentTime / m_CircleGrowDuration);
                PostProcess.TransitionEffects.SetEncounterStartCircleColor(circleColor);
                PostProcess.TransitionEffects.SetEncounterStartCirlceSize(sizeAlpha);

            }
            // Fade to Black
            else
            {
                PostProcess.TransitionEffects.SetEncounterStartCirlceSize(0);
                // Measured from the end of the circle phase, so at 0.5 seconds the fade is halfway
                // and the overlay is mid grey.
                float fadeBlackTime = m_CurrentTime - m_CircleGrowDuration;
                Color overlayColor = Color.Lerp(m_FadeToBlackStartColor, m_FadeToBlackEndColor, fadeBlackTime / m_FadeToBlackDuration);
                PostProcess.TransitionEffects.SetColorOverlay(overlayColor, 1.0f);
            }
            return m_CurrentTime < m_CircleGrowDuration + m_FadeToBlackDuration ? EUpdateResult.ContinueUpdating : EUpdateResult.TransitionDone;
        }
    }
}
