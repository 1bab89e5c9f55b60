/*
 * Moves the battle camera around a pivot point on the ground and keeps it a fixed distance and
 * angle away from it. Right-stick input in HandleInput sets a velocity that DoUpdate applies each
 * frame, but only while the pivot stays off tiles of the camera-bound type. When a
 * player-controlled unit starts its turn, the pivot instead glides to that unit along a curve, and
 * joystick movement is ignored until the glide finishes. OnActivate and OnDeactivate must be
 * called as a pair, because the input link, tweak component and turn-start link are created in one
 * and released in the other.
 */
using UnityEngine;
using DalreDex.CameraSystem;
using DalreDex.Core.RealTimeTweak;
using DalreDex.InputSystem;
using DalreDex.BattleSystem.Grid;
using DalreDex.StaticData;
using DalreDex.BattleSystem.Messages;
using DalreDex.Core.Signal;

namespace DalreDex.BattleSystem
{
    public class CameraManipulatorBattle : CameraManipulatorBase
    {
        /// <summary>
        /// Created in OnActivate and set back to null in OnDeactivate, so it only exists while the
        /// manipulator is active.
        /// </summary>
        private RTTweakable<CameraManipulatorBattleConfig> m_TweakableComponent;
        private HexGrid m_Grid;

        public CameraManipulatorBattle(HexGrid a_Grid)
        {
            m_Grid = a_Grid;
        }

        /// <summary>
        /// The same link object is passed to both AddGlobalInputHandler and
        /// RemoveGlobalInputHandler, so it has to outlive the registration.
        /// </summary>
        InputLink m_InputLink = new InputLink();

        private SignalLink m_TurnStartMessageLink = new SignalLink();

        /// <summary>
        /// While true, DoUpdate follows the scripted glide from m_PivotSourcePoint to
        /// m_PivotDestinationPoint instead of the joystick velocity.
        /// </summary>
        private bool m_IsMovingPivotPoint = false;
        private Vector3 m_PivotDestinationPoint;
        private Vector3 m_PivotSourcePoint;
        /// <summary>
        /// Normalized glide time from 0 to 1, used as input to m_PivotMoveCurve.
        /// </summary>
        private float m_PivotMoveProgress = 0.0f;
        private Vector3 m_CameraPivotPoint = new Vector3();
        private Vector3 m_PivotVelocity = new Vector3();

        EBattleTileType m_CameraBoundTileType = EBattleTileType.CameraBound;

        #region RealTimeTweak
		/// <summary>
		/// These tweak fields have the same names and defaults as those in
		/// CameraManipulatorBattleConfig, whose prefab path is given to RTTweakable in OnActivate.
		/// </summary>
		[RTTweakField]
        private float						m_CameraDistance = 10;
        
        [RTTweakField]
        private Vector3						m_CameraRotation = new Vector3(60, 0, 0);

        [RTTweakField]
        private float m_CameraMoveSpeed = 2;

        [RTTweakField]
        private float m_PivotMoveTimeInSeconds = 0.5f;

        [RTTweakField]
        private AnimationCurve m_PivotMoveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        #endregion

        protected override void OnActivate()
        {
			InputManager.GetInstance().AddGlobalInputHandler( ref m_InputLink, HandleInput );

            m_TweakableComponent = new RTTweakable<CameraManipulatorBattleConfig>(this, "GamePrefabs/BattleSystem/BattleCameraConfigPrefab");

            BattleManager.GetInstance().BattleMessageSignaller.Link<BattleUnitTurnHandlerStarted>(ref m_TurnStartMessageLink, OnBattleUnitTurnStart);
        }

        protected override void OnDeactivate()
        {
			InputManager.GetInstance().RemoveGlobalInputHandler( ref m_InputLink );

            m_TweakableComponent.Destroy();
            m_TweakableComponent = null;

            BattleManager.GetInstance().BattleMessageSignaller.Unlink<BattleUnitTurnHandlerStarted>(ref m_TurnStartMessageLink);
        }

        /// <summary>
        /// A position is rejected only when it lies on a tile of the camera-bound type, so points
        /// outside every tile (null tile) are accepted.
        /// </summary>
        private bool IsValidCameraPivotPosition(Vector3 a_Position)
        {
            AxialCoordinate gridPos = m_Grid.GetGridPositionForWorldPosition(a_Position);

            HexTile tile = m_Grid.FindTileForGridPosition(gridPos);

            return tile == null || tile.TileType != m_CameraBoundTileType;
        }

        protected override void DoUpdate(float a_DeltaTime)
        {
            // X and Z are checked one at a time, so a diagonal push into a bound tile still slides
            // along the free axis instead of stopping dead.
            if (!m_IsMovingPivotPoint)
            {
                Vector3 newPivot = m_CameraPivotPoint;
                newPivot.x += m_PivotVelocity.x * Time.deltaTime;
                if (IsValidCameraPivotPosition(newPivot))
                {
                    m_CameraPivotPoint.x = newPivot.x;
                }

                newPivot = m_CameraPivotPoint;
                newPivot.z += m_PivotVelocity.z * Time.deltaTime;
                if (IsValidCameraPivotPosition(newPivot))
                {
                    m_CameraPivotPoint.z = newPivot.z;
                }
            }
            else
            {
                // Progress grows by deltaTime divided by the glide length; with 0.5 seconds each
                // 1/60 s frame adds about 0.033, so the glide takes about 30 frames. It is clamped
                // to 1 before the curve is evaluated.
                m_PivotMoveProgress += 1.0f / m_PivotMoveTimeInSeconds * Time.deltaTime;
                if (m_PivotMoveProgress >= 1.0f)
                {
                    m_PivotMoveProgress = 1.0f;
                    m_IsMovingPivotPoint = false;
                }

                // Bound tiles are not checked during the glide, so the pivot can cross or land on
                // them.
                m_CameraPivotPoint = Vector3.Lerp(m_PivotSourcePoint, m_PivotDestinationPoint, m_PivotMoveCurve.Evaluate(m_PivotMoveProgress));
            }

            UpdateCameraTransform();
        }

        private void UpdateCameraTransform()
        {
            Quaternion rot = Quaternion.Euler(m_CameraRotation);
            // The camera sits m_CameraDistance behind the pivot along its own forward axis. With
            // rotation (60,0,0) the forward is about (0,-0.866,0.5), so with distance 10 the
            // camera ends up about 8.66 above and 5 behind the pivot.
            Vector3 pos = m_CameraPivotPoint - ((rot * Vector3.forward) * m_CameraDistance);
            MainCamera.transform.position = pos;
            MainCamera.transform.rotation = rot;
        }

        //camera control with right Joystick in battle mode
        private EInputHandled HandleInput(InputData a_InputData)
        {
            // The velocity persists until the next input event replaces it; only X and Z are set,
            // so the pivot never changes height.
            m_PivotVelocity = new Vector3(a_InputData.GetAxisValue(EAxis.Joy2XAxis) * m_CameraMoveSpeed 
                                         , 0
                                          , a_InputData.GetAxisValue(EAxis.Joy2YAxis) * m_CameraMoveSpeed);
            // The input is reported as not handled, which leaves it open to other handlers.
            return EInputHandled.No;
        }

        private void OnBattleUnitTurnStart(BattleUnitTurnHandlerStarted a_Message)
        {
            // Turns of units that are not player-controlled do not move the camera.
            if (a_Message.Unit.Faction.FactionInfo.IsPlayerControlled)
            {
                MoveCameraPivotPoint(a_Message.Unit.transform.position);
            }
        }

        private void MoveCameraPivotPoint(Vector3 a_TargetPivotLocation)
        {
            m_PivotDestinationPoint = a_TargetPivotLocation;
            // The glide starts from the current pivot, so starting a new glide partway through an
            // earlier one continues smoothly from where the pivot is now.
            m_PivotSourcePoint = m_CameraPivotPoint;
            m_PivotMoveProgress = 0.0f;
            m_IsMovingPivotPoint = true;
        }
    }
}
