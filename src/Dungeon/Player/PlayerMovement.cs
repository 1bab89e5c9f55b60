/*
 * Moves the dungeon player each frame from a direction and strength passed to
 * SetMovementDirectionAndStrength, using a three-state machine: walking, jumping and pushing.
 * Walking casts rays down around the front of the character controller's rim to build a move
 * vector that bends along ledges, then drops the character onto the ground and signals how far it
 * actually moved. When nothing ahead is walkable, it looks for a landing spot along the nearest of
 * eight compass directions and enters the jump state. Bumping into a movable interactable while
 * facing it enters the push state. Both special states first wait through a short wind-up, which
 * is cancelled if the input is released or turned, and both return only to walking.
 */
using DalreDex.Core;
using DalreDex.Core.State;
using DalreDex.Dungeon.Interactable;
using DalreDex.Dungeon.Messages;
using DalreDex.Saving;
using DalreDex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace DalreDex.Dungeon.Player
{
  public class PlayerMovement : DungeonObjectComponent
  {
    /// <summary>
    /// NormalMovement is the hub state: Jumping and PushingObject are only entered from it, as
    /// their enter handlers assert, and they only change back to it.
    /// </summary>
    private enum EState
    {
      NormalMovement,
      Jumping,
      PushingObject
    }

    [SerializeField]
    private float m_MovementSpeed = 1.00f;
    [SerializeField]
    // highest possible height difference the player can overcome
    // without the use of special actions (e.g. climbing up ledges)
    private float m_HeightChangeLimit = 2.0f;

    private CharacterController m_CharacterController;

    private FiniteStateMachine<EState> m_StateMachine = new FiniteStateMachine<EState>();
    private Vector3 m_DesiredMoveDirection = Vector3.zero;
    private Vector3 m_StateStartMoveDirection = Vector3.zero;
    /// <summary>
    /// Minimum dot product between the input direction when a jump or push began and the current
    /// input; below it, at about 25.8 degrees of turn, the wind-up is cancelled. Both special
    /// states use it.
    /// </summary>
    private float m_MoveJumpStateDirectionDotCancelTreshold = 0.9f;
    /// <summary>
    /// Input strength for the current frame. DoUpdate clears it after every update, so input must
    /// be sent again each frame or the character stops and any pending jump or push wind-up
    /// cancels.
    /// </summary>
    private float m_DesiredMoveSpeedUnit;

    [SerializeField]
    private float m_ObjectPushDotTreshold = 0.9f; // max angle Acos(0.9) = 25.84
    [SerializeField]
    private float m_PushStartDelaySeconds = 0.25f;
    private float m_PushDelayTimer;
    private bool m_IsPushingObject;
    private float m_PushTime;
    /// <summary>
    /// Player position relative to the pushed object, taken when the object accepts the push, so
    /// the player can be carried along at the same distance while the object slides.
    /// </summary>
    private Vector3 m_PushingObjectOffset = Vector3.zero;
    private InteractionMove m_PushingObject;

    [SerializeField]
    private float m_JumpDelaySeconds = 0.2f;
    [SerializeField]
    private float m_JumpTimeSeconds = 0.3f;
    [SerializeField]
    private float m_JumpHeight = 0.5f;
    [SerializeField]
    private float m_JumpDistance = 2.0f;
    private bool m_IsJumping;
    private float m_JumpDelayTimer;
    private float m_JumpTimer;
    /// <summary>
    /// Endpoints of the jump arc. GetJumpDestination writes the destination directly as its out
    /// argument before the state changes.
    /// </summary>
    private Vector3 m_JumpSource = Vector3.zero;
    private Vector3 m_JumpDestination = Vector3.zero;

    /// <summary>
    /// Height added above the ground hit point whenever MoveToGroundedPosition snaps the character
    /// down.
    /// </summary>
    [SerializeField]
    private float m_GroundHeightOffset;

    protected override void Initialize()
    {
      m_CharacterController = GetRequiredComponent<CharacterController>();
      InitializeStateMachine();
      // Places the character on the ground below its starting position before the first update.
      MoveToGroundedPosition();
    }

    protected override void SerializeData(SavableObjectSerializer a_Serializer)
    {
    }

    private void InitializeStateMachine()
    {
      m_StateMachine.AddState(EState.NormalMovement, null, OnUpdateNormalMovementState, null);
      m_StateMachine.AddState(EState.Jumping, OnEnterJumpState, OnUpdateJumpState, null);
      m_StateMachine.AddState(EState.PushingObject, OnEnterPushObjectState, OnUpdatePushObjectState, null);

      m_StateMachine.ChangeState(EState.NormalMovement);
    }

    protected override void DoUpdate()
    {
      m_StateMachine.UpdateCurrentState();

      // Cleared after the state update so each frame's input is used once; input left over from an
      // earlier frame would otherwise keep the character moving.
      m_DesiredMoveSpeedUnit = 0.0f;
    }

    public void SetMovementDirectionAndStrength(Vector3 a_Direction, float a_MovementStrength)
    {
      m_DesiredMoveDirection = a_Direction;
      m_DesiredMoveSpeedUnit = a_MovementStrength;
    }

    private void MoveToGroundedPosition()
    {
      // isGrounded reflects the last Move call. The drop goes through CharacterController.Move, so
      // collisions still apply on the way down.
      if (!m_CharacterController.isGrounded)
      {
        RaycastHit hit = WorldUtilities.GetGroundPosition(transform.position);

        if (hit.collider != null)
        {
          Vector3 newGroundedPosition = hit.point;
          newGroundedPosition.y += m_GroundHeightOffset;
          Vector3 moveDirection = newGroundedPosition - transform.position;
          m_CharacterController.Move(moveDirection);
        }
      }
    }

    private void FaceDirection(Vector3 a_Normal)
    {
      // Sets facing from the raw input direction. The push check in TryPushObject and the rim
      // sampling in GetPossibleMoveVector both read this facing.
      transform.forward = a_Normal;
    }

    private void OnUpdateNormalMovementState()
    {
      // Zero strength leaves the character still and its facing unchanged.
      if (m_DesiredMoveSpeedUnit > 0.0f)
      {
        FaceDirection(m_DesiredMoveDirection);

        Vector3 moveVector = GetPossibleMoveVector(m_DesiredMoveDirection, m_MovementSpeed * m_DesiredMoveSpeedUnit * Time.deltaTime);
        float distanceToMove = moveVector.magnitude;

        // A zero vector means no sample point ahead was walkable, and only then is a jump
        // considered.
        if (distanceToMove > 0.0f)
        {
          Vector3 previousPosition = this.transform.position;
          m_CharacterController.Move(moveVector);
          MoveToGroundedPosition();
          // Distance is measured between real positions, so collisions and the ground snap are
          // included, and no message is sent when the controller was fully blocked.
          float distanceMoved = (previousPosition - this.transform.position).magnitude;

          if (distanceMoved > 0.0f)
          {
            this.AttachedDungeonObject.AttachedDungeonManager.DungeonMessageSignaller.Signal(new PlayerMovedMessage(distanceMoved));
          }
        }
        else if (GetJumpDestination(m_DesiredMoveDirection, out m_JumpDestination))
        {
          // GetJumpDestination has already stored the landing point that OnUpdateJumpState moves
          // toward; when it fails the destination is left at zero and the state does not change.
          m_StateMachine.ChangeState(EState.Jumping);
        }
      }
    }

    /// <summary>
    /// Casts a ray straight down from the player's position plus an offset against the walkable,
    /// world-geometry and non-walkable layers. The spot is reachable when the ray hits, the hit is
    /// less than m_HeightChangeLimit above or below the player's height, and the hit object is not
    /// on the non-walkable layer.
    /// </summary>
    private bool CanMoveToPosition(Vector3 a_Offset, out RaycastHit a_HitResult)
    {
      bool canMove =
      Physics.Raycast(transform.position + a_Offset, Vector3.down, out a_HitResult, float.PositiveInfinity,
        ((int)MonoSingleton<LayerManager>.GetInstance().WalkableMask | (int)MonoSingleton<LayerManager>.GetInstance().WorldGeometryMask | (int)MonoSingleton<LayerManager>.GetInstance().NonWalkableMask));

      float positionDifference = Mathf.Abs(a_HitResult.point.y - transform.position.y);


      // canMove is tested first so the collider is only read after a real hit.
      canMove = canMove && positionDifference < m_HeightChangeLimit &&
          !(a_HitResult.collider.gameObject.layer == MonoSingleton<LayerManager>.GetInstance().NonWalkableLayerId);

      return canMove;
    }

    /// <summary>
    /// First checks three points on the controller rim: straight ahead and the two 45-degree
    /// diagonals. Each point is pushed forward by the move distance and raised by half the height
    /// limit, and if none is reachable the result is zero. Otherwise eight points on the front half
    /// of the rim are tested, and each reachable one pulls the vector toward itself.
    /// </summary>
    private Vector3 GetPossibleMoveVector(Vector3 a_MoveDirection, float a_MovementStrength)
    {
      Vector3 moveVector = Vector3.zero;

      RaycastHit hit;
      Vector3 heightOffset = Vector3.up * (m_HeightChangeLimit * 0.5f);
      Vector3 rightMoveDirection = Vector3.Cross(a_MoveDirection, Vector3.up);

      float[] primaryRaycastAngles = new float[] { 0.5f, 0.25f, 0.75f };

      bool canMove = false;

      foreach (float angle in primaryRaycastAngles)
      {
        // Angles are fractions of pi on a half circle: 0.5 gives the straight-ahead point, and
        // 0.25 and 0.75 give the two diagonals.
        Vector3 samplePositionOffset = (rightMoveDirection * Mathf.Cos(angle * Mathf.PI) + a_MoveDirection * Mathf.Sin(angle * Mathf.PI)) * m_CharacterController.radius;

        if (CanMoveToPosition(samplePositionOffset + heightOffset + a_MoveDirection * a_MovementStrength, out hit))
        {
          canMove = true;
          break;
        }
      }
      if (canMove)
      {
        const int raycastResolution = 8;
        for (int i = 0; i < raycastResolution; i++)
        {
          float percentageCoverage = ((float)i / ((float)raycastResolution - 1.0f));
          float angle = percentageCoverage * Mathf.PI;

          // Samples run in the player's own frame from one side at angle 0, through straight ahead
          // at pi/2, to the other side at pi, so the result follows the facing set by
          // FaceDirection.
          Vector3 samplePositionOffset = transform.rotation * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * m_CharacterController.radius;
          if (CanMoveToPosition(samplePositionOffset, out hit))
          {
            moveVector += samplePositionOffset * 2.0f;
          }
        }
        // Divides by sample count and radius. With all eight points reachable the sideways terms
        // cancel and the sines add up to about 4.38, so the result is 2 * 4.38 / 8, about 1.1
        // times the strength, straight ahead. With only one side reachable, the vector tilts
        // toward that side.
        moveVector = moveVector * 1.0f / (raycastResolution * m_CharacterController.radius);
        moveVector = moveVector * a_MovementStrength;
      }

      return moveVector;
    }

    private void OnControllerColliderHit(ControllerColliderHit a_Collision)
    {
      // Unity calls this for hits during CharacterController.Move. A push can only start while
      // walking, and world geometry is never pushed.
      if (m_StateMachine.GetCurrentState() == EState.NormalMovement)
      {
        if (a_Collision.gameObject.layer == MonoSingleton<LayerManager>.GetInstance().WorldGeometryLayerId)
        {
          return;
        }

        TryPushObject(a_Collision);
      }
    }

    private void TryPushObject(ControllerColliderHit a_Collision)
    {
      // The interactable may be on the hit collider's object or on its direct parent.
      InteractableObject interactable = a_Collision.gameObject.GetComponent<InteractableObject>();
      if (interactable == null && a_Collision.transform.parent != null)
      {
        interactable = a_Collision.transform.parent.gameObject.GetComponent<InteractableObject>();
      }
      if (interactable != null)
      {
        InteractionMove interactionMove = (InteractionMove)interactable.FindInteraction(InteractionType.Move);

        if (interactionMove != null)
        {
          const float InteractionCosAngleTreshold = 0.98f;

          // First check: the player must face into the hit surface within about 11.5 degrees
          // (cosine 0.98).
          if (Vector3.Dot(transform.forward, -a_Collision.normal) > InteractionCosAngleTreshold)
          {
            // Second check: the flattened direction to the object's centre must also line up with
            // the surface, so the player has to be roughly in front of the object's centre.
            Vector3 objectOffset = a_Collision.gameObject.transform.position - transform.position;
            objectOffset.y = 0;

            if (Vector3.Dot(objectOffset.normalized, -a_Collision.normal) > m_ObjectPushDotTreshold)
            {
              m_PushingObject = interactionMove;
              m_StateMachine.ChangeState(EState.PushingObject);
            }
          }
        }
      }
    }

    private void OnEnterPushObjectState(EState a_PreviousState)
    {
      Assert.Check(a_PreviousState == EState.NormalMovement, "Player movement invalid state change. From: " + a_PreviousState + " to pushing state");

      // The input direction at entry is the reference for the cancel check during the wind-up.
      m_StateStartMoveDirection = m_DesiredMoveDirection;

      m_IsPushingObject = false;
      m_PushDelayTimer = 0.0f;
      m_PushTime = 0.0f;
    }

    private void OnUpdatePushObjectState()
    {
      if (!m_IsPushingObject)
      {
        // During the wind-up, releasing input (strength under 0.01) or turning past the cancel
        // threshold returns to walking.
        if (m_DesiredMoveSpeedUnit < 0.01f ||
            Vector3.Dot(m_StateStartMoveDirection, m_DesiredMoveDirection) < m_MoveJumpStateDirectionDotCancelTreshold)
        {
          m_StateMachine.ChangeState(EState.NormalMovement);
          return;
        }

        m_PushDelayTimer += Time.deltaTime;

        if (m_PushDelayTimer >= m_PushStartDelaySeconds)
        {
          int directionX = 0;
          int directionY = 0;

          // Reduces input to one grid step along the dominant horizontal axis: input (0.8, 0, 0.6)
          // gives directionX = 1 and directionY = 0. When the x and z magnitudes are equal, the z
          // axis is chosen and passed as the second argument.
          if (Mathf.Abs(m_DesiredMoveDirection.x) > Mathf.Abs(m_DesiredMoveDirection.z))
          {
            directionX = (int)Mathf.Sign(m_DesiredMoveDirection.x);
          }
          else
          {
            directionY = (int)Mathf.Sign(m_DesiredMoveDirection.z);
          }

          // Move reports whether the object accepted the push, and a refusal ends the state at
          // once.
          m_IsPushingObject = m_PushingObject.Move(directionX, directionY);

          if (!m_IsPushingObject)
          {
            m_StateMachine.ChangeState(EState.NormalMovement);
          }
          else
          {
            m_PushingObjectOffset = transform.position - m_PushingObject.transform.position;
          }
        }
      }
      else
      {
        // Once the object is moving, the player is carried with it at the stored offset, and input
        // is ignored until the object's move time has passed.
        transform.position = m_PushingObject.transform.position + m_PushingObjectOffset;

        m_PushTime += Time.deltaTime;

        if (m_PushTime >= m_PushingObject.MoveTimeSeconds)
        {
          m_StateMachine.ChangeState(EState.NormalMovement);
        }
      }
    }

    private void OnEnterJumpState(EState a_PreviousState)
    {
      Assert.Check(a_PreviousState == EState.NormalMovement, "Invalid movement state change. From: " + a_PreviousState + " to JumpState");

      m_StateStartMoveDirection = m_DesiredMoveDirection;
      m_JumpSource = transform.position;
      m_JumpTimer = 0.0f;
      m_JumpDelayTimer = 0.0f;
      m_IsJumping = false;
    }

    private void OnUpdateJumpState()
    {
      if (!m_IsJumping)
      {
        // Uses the same wind-up and cancel rule as pushing. The jump starts once
        // m_JumpDelaySeconds has passed with steady input.
        if (m_DesiredMoveSpeedUnit < 0.01f ||
            Vector3.Dot(m_StateStartMoveDirection, m_DesiredMoveDirection) < m_MoveJumpStateDirectionDotCancelTreshold)
        {
          m_StateMachine.ChangeState(EState.NormalMovement);
          return;
        }

        m_JumpDelayTimer += Time.deltaTime;

        if (m_JumpDelayTimer >= m_JumpDelaySeconds)
        {
          m_IsJumping = true;
        }
      }
      else
      {
        m_JumpTimer += Time.deltaTime;

        if (m_JumpTimer >= m_JumpTimeSeconds)
        {
          // Clamping makes the last frame reach fraction 1, so the character lands exactly on the
          // destination. The state change is requested first, but the position below is still
          // written this frame.
          m_JumpTimer = m_JumpTimeSeconds;
          m_StateMachine.ChangeState(EState.NormalMovement);
        }

        float jumpFraction = m_JumpTimer / m_JumpTimeSeconds;

        Vector3 jumpPosition = Vector3.Lerp(m_JumpSource, m_JumpDestination, jumpFraction);
        // The arc height is sin(fraction * pi) * m_JumpHeight. With the defaults of 0.3 s and 0.5,
        // the character is 0.5 above the straight line at 0.15 s and back on it at the end.
        jumpPosition.y += Mathf.Sin(jumpFraction * Mathf.PI) * m_JumpHeight;

        // Setting the transform directly bypasses CharacterController collision for the whole
        // jump.
        transform.position = jumpPosition;
      }
    }

    /// <summary>
    /// Looks for a landing point m_JumpDistance away along the input snapped to eight directions.
    /// The ground there must pass CanMoveToPosition and be less than m_HeightChangeLimit below the
    /// player's height. Three horizontal rays, at the centre and at 0.9 radius to each side, must
    /// also cover the full distance without hitting world geometry.
    /// </summary>
    private bool GetJumpDestination(Vector3 a_Direction, out Vector3 out_JumpDestination)
    {
      bool canJump = false;
      out_JumpDestination = Vector3.zero;

      Vector3 alignedMoveDirection = GetAlignedJumpDirection(a_Direction);
      RaycastHit hit;
      if (CanMoveToPosition(alignedMoveDirection * m_JumpDistance, out hit))
      {
        if (hit.distance < m_HeightChangeLimit)
        {
          float[] raycastOffsets = new float[] { -0.9f, 0.0f, 0.9f };

          bool isJumpPathBlocked = false;
          Vector3 offsetDirection = Vector3.Cross(alignedMoveDirection, Vector3.up);
          foreach (float offset in raycastOffsets)
          {
            RaycastHit worldHit =
              WorldUtilities.RaycastForGeometry(transform.position + offsetDirection * (m_CharacterController.radius * offset), alignedMoveDirection, m_JumpDistance);

            if (worldHit.collider != null)
            {
              isJumpPathBlocked = true;
              break;
            }
          }

          if (!isJumpPathBlocked)
          {
            // The landing point is shifted toward the middle of the walkable area around it.
            out_JumpDestination = transform.position + GetCenteredPlatformPosition(alignedMoveDirection * m_JumpDistance);
            canJump = true;
          }
        }
      }

      return canJump;
    }

    /// <summary>
    /// Picks the axis or diagonal direction with the largest dot product. Input (0.9, 0, 0.3)
    /// scores 0.9 against +x and about 0.85 against the (1, 0, 1) diagonal, so +x wins. The very
    /// low start value makes sure the first entry is taken, and ties keep the earlier entry.
    /// </summary>
    private Vector3 GetAlignedJumpDirection(Vector3 a_Direction)
    {
      Vector3[] axisAlignedDirections = new Vector3[]
      {
        new Vector3(1, 0, 0),
        new Vector3(0, 0, 1),
        new Vector3(-1.0f, 0, 0),
        new Vector3(0, 0, -1),
        new Vector3(1, 0, 1).normalized,
        new Vector3(-1.0f, 0, -1).normalized,
        new Vector3(1, 0, -1).normalized,
        new Vector3(-1.0f, 0, 1).normalized,
      };

      Vector3 closestAlignedDirection = axisAlignedDirections[0];
      float maxDot = -10000000000000000000000000.0f;

      foreach (Vector3 direction in axisAlignedDirections)
      {
        float dot = Vector3.Dot(a_Direction, direction);

        if (dot > maxDot)
        {
          closestAlignedDirection = direction;
          maxDot = dot;
        }
      }

      return closestAlignedDirection;
    }

    /// <summary>
    /// Nudges a landing offset toward the centre of walkable ground. Along world forward and then
    /// world right, 24 points from +radius to -radius are tested. The fractions (1 down to -1) of
    /// the reachable points are averaged and added as a world-space shift, not scaled by radius. If
    /// only the positive half is reachable, its 12 fractions from 1 to about 0.04 average about
    /// 0.52, moving the point 0.52 units that way; a fully reachable line cancels to zero.
    /// </summary>
    private Vector3 GetCenteredPlatformPosition(Vector3 a_OffsetPosition)
    {
      Vector3 totalOffset = Vector3.zero;

      for (int i = 0; i < 2; ++i)
      {
        Vector3 sampleAxis = GetJumpSampleAxis(i);
        Vector3 axisOffset = Vector3.zero;

        const int kCheckPositionsCount = 24;
        int successfulPositionsCount = 0;
        for (int j = 0; j < kCheckPositionsCount; ++j)
        {
          float offsetFraction = 1.0f - (((float)j / (float)(kCheckPositionsCount - 1)) * 2.0f);
          Vector3 checkPositionOffset = sampleAxis * m_CharacterController.radius * offsetFraction;

          RaycastHit hit;
          bool isPositionAvailable = CanMoveToPosition(a_OffsetPosition + checkPositionOffset, out hit);

          if (isPositionAvailable)
          {
            axisOffset += sampleAxis * offsetFraction;
            ++successfulPositionsCount;
          }
        }

        totalOffset += axisOffset * (1.0f / (float)successfulPositionsCount);
      }

      return totalOffset + a_OffsetPosition;
    }

    /// <summary>
    /// Returns world forward for 0 and world right for 1. Any other ID reaches Assert.Fail, and if
    /// that returns, the axis is zero.
    /// </summary>
    private Vector3 GetJumpSampleAxis(int a_AxisId)
    {
      Vector3 sampleAxis = Vector3.zero;

      switch (a_AxisId)
      {
        case 0:
          sampleAxis = Vector3.forward;
          break;
        case 1:
          sampleAxis = Vector3.right;
          break;

        default:
          Assert.Fail("Unknown axis ID " + a_AxisId);
          break;
      }

      return sampleAxis;
    }
  }
}
