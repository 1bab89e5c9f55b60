/*
 * Runs at most one camera transition at a time. StartTransition resets the post-process transition
 * effects, builds the transition for the requested type and stores it with an optional finish
 * callback. Update ticks the transition each frame and, once it reports done, clears it and
 * invokes the callback.
 */
using DalreDex.Core;

namespace DalreDex.CameraSystem
{
    public class CameraTransitionManager
    {
        /// <summary>
        /// Pairs a running transition with the callback to invoke when it ends.
        /// </summary>
        private class TransitionEntry
        {
            public CameraTransitionBase m_Transition;
            public TransitionFinished m_OnTransitionFinished;
        };
        private PostProcessComponent m_PostProcessComponent;
        private TransitionEntry m_CurrentTransition;

        public delegate void TransitionFinished();

        public CameraTransitionManager(PostProcessComponent a_Component)
        {
            m_PostProcessComponent = a_Component;
        }

        public void Update(float a_DeltaTime)
        {
            if (m_CurrentTransition != null)
            {
                CameraTransitionBase.EUpdateResult updateResult = m_CurrentTransition.m_Transition.Update(a_DeltaTime);
                if (updateResult == CameraTransitionBase.EUpdateResult.TransitionDone)
                {
                    EndTransition(m_CurrentTransition);
                   
                }
            }
        }

        public void StartTransition(ETransitionType a_Type, TransitionFinished a_OnTransitionFinished)
        {
            // A new transition may start only after the previous one has ended.
            Assert.Check(m_CurrentTransition == null, "Unable to start camera transition. Transition already active");
            // Clears whatever effect state the previous transition left before the new one starts
            // drawing.
            m_PostProcessComponent.TransitionEffects.Reset();
            m_CurrentTransition = new TransitionEntry();
            m_CurrentTransition.m_Transition = CreateTransitionForType(a_Type);
            m_CurrentTransition.m_OnTransitionFinished = a_OnTransitionFinished;
        }

        private void EndTransition(TransitionEntry a_Transition)
        {
            // The slot is cleared before the callback runs, so the callback can start the next
            // transition without tripping the single-transition assert.
            m_CurrentTransition = null;
            if (a_Transition.m_OnTransitionFinished != null)
            {
                a_Transition.m_OnTransitionFinished();
            }
        }

        private CameraTransitionBase CreateTransitionForType(ETransitionType a_Type)
        {
            CameraTransitionBase transition = null;
            switch (a_Type)
            {
                case ETransitionType.EncounterStart:
                    transition = new CameraTransitionEncounterStart();
                    break;

                case ETransitionType.FadeToBlack:
                    // Both fades last 0.25 seconds and differ only in direction: the multiplier
                    // goes from white to black here, and the reverse below.
                    transition = new CameraTransitionFadeBlack(new UnityEngine.Color(1.0f, 1.0f, 1.0f), new UnityEngine.Color(0.0f, 0.0f, 0.0f), 0.25f);
                    break;

                case ETransitionType.FadeFromBlack:
                    transition = new CameraTransitionFadeBlack(new UnityEngine.Color(0.0f, 0.0f, 0.0f), new UnityEngine.Color(1.0f, 1.0f, 1.0f), 0.25f);
                    break;

                default:
                    Assert.Fail("Could not construct transition class for type. Unknown camera transition type " + a_Type);
                    break;
            }
            // Every created transition receives the shared post-process component before its first
            // Update.
            transition.SetPostProcessComponent(m_PostProcessComponent);
            return transition;
        }

    }
}
