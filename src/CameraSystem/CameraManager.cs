/*
 * Scene singleton that owns the main camera and its post-processing. On Awake it finds the main
 * camera, attaches a PostProcessComponent to it and builds the transition manager on that
 * component, which it then ticks every frame. Manipulators borrow the camera one at a time: access
 * is granted only when no manipulator holds it, must be released by the same manipulator, and the
 * current holder can be fetched as a specific type.
 */
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.CameraSystem
{
    public class CameraManager : MonoSingleton<CameraManager>
    {
        public CameraTransitionManager TransitionManager { get; private set; }

        private Camera m_MainCamera;

        private CameraManipulatorBase m_CurrentActiveManipulator;

        public CameraManager()
        {
        }

        protected void Awake()
        {
            m_MainCamera = Camera.main;
            Assert.Check(m_MainCamera != null, "Unable to find camera in current scene");

            // The component is added at runtime rather than expected on the camera, and every
            // transition draws through it.
            PostProcessComponent postProcessComponent = m_MainCamera.gameObject.AddComponent<PostProcessComponent>();
            TransitionManager = new CameraTransitionManager(postProcessComponent);
        }

        protected void Update()
        {
            TransitionManager.Update(Time.deltaTime);
        }

        public Camera RequestCameraAccess(CameraManipulatorBase a_CameraManipulator)
        {
            Assert.Check(m_CurrentActiveManipulator == null, "Unable to give camera access. There is already an active camera manipulator");
            m_CurrentActiveManipulator = a_CameraManipulator;
            return m_MainCamera;
        }

        public void ReleaseCamera(CameraManipulatorBase a_CameraManipulator)
        {
            Assert.Check(m_CurrentActiveManipulator != null, "Unable to release camera access. There is no active manipulator");
            Assert.Check(m_CurrentActiveManipulator == a_CameraManipulator,
                "Unable to release camera access."
              + "Releasing manipulator does not match current active.");
            m_CurrentActiveManipulator = null;
        }

        public EXPECTED_TYPE GetActiveCameraManipulator<EXPECTED_TYPE>() where EXPECTED_TYPE : CameraManipulatorBase
        {
            // Checks the holder's type before casting; the message names both the expected and the
            // actual type.
            Assert.Check(m_CurrentActiveManipulator is EXPECTED_TYPE,
                "Unable to get active camera manipulator. "
                + "expected type was "
                + typeof(EXPECTED_TYPE)
                + " active is "
                + m_CurrentActiveManipulator.GetType());
            return (EXPECTED_TYPE)m_CurrentActiveManipulator;
        }
    }
}
