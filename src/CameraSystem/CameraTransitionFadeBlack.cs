/*
 * Blends a color multiplier on the post-process effect from a start color to an end color over a
 * fixed time, and reports done once that time has passed.
 */
using UnityEngine;

namespace DalreDex.CameraSystem
{
    public class CameraTransitionFadeBlack : CameraTransitionBase
    {
        private Color m_StartColorMultiplier;
        private Color m_EndColorMultiplier;
        private float m_FadeTime;
        private float m_CurrentFadeTime;
        public CameraTransitionFadeBlack(Color a_StartColorMultiplier, Color a_EndColorMultiplier, float a_Time)
        {
            m_StartColorMultiplier = a_StartColorMultiplier;
            m_EndColorMultiplier = a_EndColorMultiplier;
            m_FadeTime = a_Time;
            m_CurrentFadeTime = 0;
        }

        public override EUpdateResult Update(float a_DeltaTime)
        {
            m_CurrentFadeTime += a_DeltaTime;
            // Color.Lerp clamps its factor to 0..1, so a frame that overshoots lands exactly on
            // the end color. With 0.25 seconds and 0.1-second frames, the third frame reaches 1.2,
            // applies the end color and finishes.
            Color currentColor = Color.Lerp(m_StartColorMultiplier, m_EndColorMultiplier, m_CurrentFadeTime / m_FadeTime);
            PostProcess.TransitionEffects.SetColorMultiplier(currentColor);
            return m_CurrentFadeTime < m_FadeTime ? EUpdateResult.ContinueUpdating : EUpdateResult.TransitionDone;
        }
    }
}
