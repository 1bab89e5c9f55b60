/*
 * Base for objects that drive the main camera. Activate borrows the camera from CameraManager and
 * only then runs the subclass hook. Deactivate returns the camera and clears the reference before
 * calling OnDeactivate, so MainCamera is already null inside OnDeactivate. Update may be called
 * only while the manipulator is active.
 */
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.CameraSystem
{
    public abstract class CameraManipulatorBase
    {
        protected Camera MainCamera
        {
            get { return m_Camera; }
        }

        public bool IsActive
        {
            get { return m_IsActive; }
        }

        private Camera m_Camera;
        private bool m_IsActive;

        protected CameraManipulatorBase()
        {

        }

        public void Activate()
        {
            m_Camera = CameraManager.GetInstance().RequestCameraAccess(this);
            m_IsActive = true;
            OnActivate();
        }

        protected virtual void OnActivate()
        {
        }

        public void Deactivate()
        {
            CameraManager.GetInstance().ReleaseCamera(this);
            m_Camera = null;
            m_IsActive = false;
            OnDeactivate();
        }

        protected virtual void OnDeactivate()
        {
        }

        public void Update(float a_DeltaTime)
        {
            Assert.Check(m_IsActive, "Trying to update an inactive camera manipulator");
            DoUpdate(a_DeltaTime);
        }

        protected abstract void DoUpdate(float a_DeltaTime);
    }
}
