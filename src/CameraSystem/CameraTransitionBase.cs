/*
 * Base for timed full-screen camera transitions. The manager supplies the post-process component
 * before the first update, and each Update call reports whether the transition needs more frames
 * or is done.
 */
using UnityEngine;

namespace DalreDex.CameraSystem
{
    public abstract class CameraTransitionBase
    {
        public enum EUpdateResult
        {
            ContinueUpdating,
            TransitionDone,
        };

        protected PostProcessComponent PostProcess { get; private set; }

        protected CameraTransitionBase() {}

        public void SetPostProcessComponent(PostProcessComponent a_Component)
        {
            PostProcess = a_Component;
        }

        public abstract EUpdateResult Update(float a_DeltaTime);
    }
}
