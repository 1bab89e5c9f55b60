namespace DalreDex.Dungeon
{
    using DalreDex.Core;
    using DalreDex.Core.RealTimeTweak;
    using DalreDex.Dungeon.Player;
    using UnityEngine;

    /// <summary>
    /// A camera manipulator for Dungeon-mode
    /// </summary>
    public class CameraManipulatorDungeon : DalreDex.CameraSystem.CameraManipulatorBase
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="a_Player">The player the camera should follow</param>
        public CameraManipulatorDungeon(PlayerAvatar a_Player)
        {
            m_PlayerAvatar = a_Player;
        }
        #endregion

        #region Member vars and properties
        /// <summary>
        /// The current camera state
        /// </summary>
        private ECameraState m_CurrentState = ECameraState.FollowPlayerNormal;

        /// <summary>
        /// The last camera state
        /// </summary>
        private ECameraState m_LastState = ECameraState.FollowPlayerNormal;

        /// <summary>
        /// The timer used to determine the time since the last camera state change
        /// </summary>
        private float m_StateChangeTimer = 0;
        
        /// <summary>
        /// Duration of the camera state change
        /// </summary>
        [RTTweakField]
        private float m_StateChangeDuration = 0.5f;

        /// <summary>
        /// Lerp curve for state change lerping
        /// </summary>
        [RTTweakField]
        private AnimationCurve m_StateChangeLerpCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        /// <summary>
        /// The tweakable component
        /// </summary>
        private RTTweakable<CameraManipulatorDungeonConfig> m_TweakableComponent = null;

        /// <summary>
        /// The offset the camera is located at related to the player position
        /// </summary>
        [RTTweakField]
        private Vector3 m_CameraOffset = new Vector3(0.0f, 10.0f, -7.5f);

        /// <summary>
        /// The player the camera should follow
        /// </summary>
        private PlayerAvatar m_PlayerAvatar = null;

        /// <summary>
        /// The plane used to lock the camera to a certain position
        /// </summary>
        private Plane m_CameraOffsetLockPlane;

        #pragma warning disable 414

        /// <summary>
        /// The offset of the camera lock plane
        /// </summary>
        private float m_CameraOffsetLockPlaneOffset = 0.0f;

        #pragma warning restore 414
        #endregion


        #region Enums
        enum ECameraState
        {
            FollowPlayerNormal,
            FollowPlayerFromPlane
        }
        #endregion

        #region Inherited from CameraManipulatorBase
        protected override void OnActivate()
        {
            // create the camera tweakable component
            m_TweakableComponent = new RTTweakable<CameraManipulatorDungeonConfig>(this, "GamePrefabs/Dungeon/CameraConfigPrefab");
        }

        protected override void OnDeactivate()
        {
            // destroy the tweakable component
            m_TweakableComponent.Destroy();
            m_TweakableComponent = null;
        }

        /// <summary>
        /// Each frame either blends from the last state's position and look-at towards the current
        /// state's, or, once the timer reaches the duration, snaps straight to the current state.
        /// Both states are recomputed every frame, so the blend keeps following a moving player.
        /// </summary>
        protected override void DoUpdate(float a_DeltaTime)
        {
            // With a duration of 0 this branch never runs, so state changes cut instantly and the
            // division below is never reached.
            if (m_StateChangeTimer < m_StateChangeDuration)
            {
                // The timer is advanced before it is evaluated, so the first blended frame is
                // already past t = 0. For example, a 0.25 s timer over a 0.5 s duration evaluates
                // the curve at 0.5.
                m_StateChangeTimer += a_DeltaTime;

                // lerp from last state to new state
                float lerpValue = m_StateChangeLerpCurve.Evaluate(m_StateChangeTimer / m_StateChangeDuration);

                Vector3 cameraPos = Vector3.Lerp(GetCameraPositionForCameraState(m_LastState), GetCameraPositionForCameraState(m_CurrentState), lerpValue);
                Vector3 lookAt = Vector3.Lerp(GetCameraLookAtForCameraState(m_LastState), GetCameraLookAtForCameraState(m_CurrentState), lerpValue);

                MainCamera.transform.position = cameraPos;
                MainCamera.transform.LookAt(lookAt);
            }
            else
            {
                MainCamera.transform.position = GetCameraPositionForCameraState(m_CurrentState);
                MainCamera.transform.LookAt(GetCameraLookAtForCameraState(m_CurrentState));
            }
        }
        #endregion

        #region Helper functions
        /// <summary>
        /// Sets the camera state on this manipulator
        /// </summary>
        /// <param name="a_State">The new state of the camera</param>
        private void SetCameraState(ECameraState a_State)
        {
            if (m_CurrentState != a_State)
            {
                // Switching back in the middle of a blend starts the new blend from the mirrored
                // point, which limits the jump. With a 0.5 s duration and 0.2 s elapsed, the new
                // timer is 0.3, so the blend resumes at 60% of the way towards the new state. The
                // blend does not restart from zero.
                m_StateChangeTimer = Mathf.Max(0, m_StateChangeDuration - m_StateChangeTimer);

                // The last state has to be stored before the current one is overwritten, or the
                // blend would run from the new state to itself.
                m_LastState = m_CurrentState;
                m_CurrentState = a_State;
            }
        }

        /// <summary>
        /// Returns the position of the camera for a specific camera state
        /// </summary>
        /// <param name="a_State">The state to compute the camera position for</param>
        /// <returns>The position of the camera for the state</returns>
        private Vector3 GetCameraPositionForCameraState(ECameraState a_State)
        {
            switch (a_State)
            {
                case ECameraState.FollowPlayerNormal:
                    return m_PlayerAvatar.transform.position + m_CameraOffset;
                case ECameraState.FollowPlayerFromPlane:
                    // The normal follow position is projected onto the lock plane, so the camera
                    // keeps its in-plane offset but sits on the plane.
                    return GetClosestPointOnPlane(m_CameraOffsetLockPlane, m_PlayerAvatar.transform.position + m_CameraOffset);
                default:
                    Assert.Fail("Unknown ECameraState for LookAt");
                    break;
            }

            // This is reached only for an unknown state, after the assert.
            return Vector3.zero;
        }

        /// <summary>
        /// Returns the position to look at for a specific camera state 
        /// </summary>
        /// <param name="a_State">The state to compute the camera position for</param>
        /// <returns>The position to look at</returns>
        private Vector3 GetCameraLookAtForCameraState(ECameraState a_State)
        {
            switch (a_State)
            {
                case ECameraState.FollowPlayerNormal:
                    return m_PlayerAvatar.transform.position;
                case ECameraState.FollowPlayerFromPlane:
                    // The look-at target is projected onto the same plane as the camera position,
                    // so the view direction stays within the plane's offset geometry.
                    return GetClosestPointOnPlane(m_CameraOffsetLockPlane, m_PlayerAvatar.transform.position); ;
                default:
                    Assert.Fail("Unknown ECameraState for LookAt");
                    break;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Locks the camera to a certain plane
        /// </summary>
        /// <param name="a_Plane"></param>
        public void LockCameraToPlane(Plane a_Plane)
        {
            // The plane is stored before the state change, so the first blended frame already uses
            // it. Locking again while already locked replaces the plane without restarting any
            // blend.
            m_CameraOffsetLockPlane = a_Plane;
            SetCameraState(ECameraState.FollowPlayerFromPlane);
        }

        /// <summary>
        /// Releases the camera from looking from a certain plane
        /// </summary>
        public void ReleaseCameraFromPlane()
        {
            SetCameraState(ECameraState.FollowPlayerNormal);
        }

        /// <summary>
        /// Returns the point closest from the point to the plane
        /// </summary>
        /// <param name="a_Plane">The plane to compute the closest point from</param>
        /// <param name="a_Point">The point to compute the closest position from</param>
        /// <returns>The closest point to the plane</returns>
        private Vector3 GetClosestPointOnPlane(Plane a_Plane, Vector3 a_Point)
        {
            float distance = a_Plane.GetDistanceToPoint(a_Point);

            // GetDistanceToPoint is signed, so subtracting normal × distance moves the point onto
            // the plane from either side. For example, with normal (0,1,0), a distance of 0 and
            // the point (1,3,2), the result is (1,0,2).
            Vector3 direction = a_Plane.normal * distance;

            return a_Point - direction;
        }
        #endregion
    }
}
