/*
 * Cursor for picking hex tiles. It tracks a free world position (CursorPosition) and a selected
 * axial coordinate, and keeps the two in step. HandleInput moves the cursor by joystick. In
 * BoundToGrid mode it also pulls the cursor toward the selected tile's centre, and when the
 * pointer moves it places the cursor where the camera ray meets the grid plane. SetCursorPosition
 * is the shared path: it rejects positions outside the allowed list, moves the model, and switches
 * tiles once the cursor is far enough from the current centre. Activate must come before any other
 * use, and Deactivate reverses it.
 */
namespace DalreDex.BattleSystem
{
	using Core;
	using Grid;
	using InputSystem;
	using UnityEngine;

    using DalreDex.Core.RealTimeTweak;
    using DalreDex.InputSystem;

	public class BattleSelectionCursor
	{
		#region Definitions
		public enum ESelectionMode
		{
			BoundToGrid,	// Cursor is bound to the grid. Will snap to selected grid tiles and can only select valid tiles.
			Free			// Cursor will move freely and can select invalid tiles.
		}

		public delegate void SelectedGridCoordinateChangedDelegate(AxialCoordinate a_NewCoordinate);
		#endregion

		#region Constants
		private const string SELECTION_MODEL_PREFAB_PATH = "BattleSystem/SelectionCursor";
		#endregion

		#region Public Evets
		/// <summary>
		/// The empty default delegate lets the event be raised without a null check.
		/// </summary>
		public event SelectedGridCoordinateChangedDelegate OnSelectedGridCoordinateChanged = delegate { };
		#endregion

		#region Public Properties
		public ESelectionMode SelectionMode { get; private set; }
		public Vector3 CursorPosition { get; private set; }
		public AxialCoordinate SelectedGridCoordinate
		{
			get
			{
				return m_CurrentSelectedGridCoord;
			}
		}
		#endregion

		#region Public Functions
		/// <summary>
		/// Always returns EInputHandled.No, whatever input arrived.
		/// </summary>
		public EInputHandled HandleInput(InputData a_InputData)
		{
			// At full stick, the cursor moves m_SelectionMoveSpeedMultiplier world units per
			// second (5 by default).
			float movementMag = Time.deltaTime * m_SelectionMoveSpeedMultiplier;
			// Stick X maps to world right and stick Y to world forward, so movement stays on the
			// horizontal plane.
			Vector3 movementVector = Vector3.right   * a_InputData.GetAxisValue(EAxis.Joy1XAxis) +
									 Vector3.forward * a_InputData.GetAxisValue(EAxis.Joy1YAxis);

			MoveSelection(movementVector * movementMag);

			if(SelectionMode == ESelectionMode.BoundToGrid)
			{
				DragSelectionCursorToSelectedTile(movementVector.sqrMagnitude);
			}

			if(a_InputData.PointerMoved)
			{
				// Scaling by the screen size implies PointerPosition is normalized to 0..1 on each
				// axis.
				Vector2 screenSpacePointerPos = Vector2.Scale(a_InputData.PointerPosition, new Vector2(Screen.width, Screen.height));

				Ray cameraRay = Camera.main.ScreenPointToRay(new Vector3(screenSpacePointerPos.x, screenSpacePointerPos.y, 0.0f));
				Plane gridPlane = new Plane(Vector3.up, m_Grid.transform.position);
				float enter = 0.0f;
				// Raycast returns false when the ray is parallel to the plane or points away from
				// it; the cursor then stays where it was.
				if (gridPlane.Raycast(cameraRay, out enter))
				{
					Vector3 intersectionPoint = cameraRay.origin + cameraRay.direction * enter;
					SetCursorPosition(intersectionPoint);
				}
			}

			return EInputHandled.No;
		}

		public void SetSelectedCoordinates(AxialCoordinate a_Coordinates)
		{
			ChangeSelectedGridPosition(a_Coordinates);
			// This snaps the cursor onto the tile centre without consulting m_AllowedSelection.
			CursorPosition = m_Grid.GetWorldPositionForGridPosition(m_CurrentSelectedGridCoord);
		}

		public void LimitSelection(CoordinateList a_Coordinates)
		{
			// The list is stored by reference, so later changes to it take effect immediately.
			m_AllowedSelection = a_Coordinates;
		}

		public void RemoveSelectionLimit()
		{
			// A null limit means every tile may be selected.
			m_AllowedSelection = null;
		}

		public void OnDrawGizmos()
		{
			if(m_IsActive)
			{
				// The filled magenta sphere marks the selected tile's centre, and the cyan wire
				// sphere marks the free cursor.
				Vector3 selectedPos = m_CurrentSelectedGridPosition;
				Gizmos.color = Color.magenta;
				Gizmos.DrawSphere(selectedPos, 0.5f);

				Gizmos.color = Color.cyan;
				Gizmos.DrawWireSphere(CursorPosition, 0.5f);
			}
		}
		#endregion

		#region Private Functions
		private void ChangeSelectedGridPosition(AxialCoordinate a_NewSelectedGridPosition)
		{
			m_CurrentSelectedGridCoord = a_NewSelectedGridPosition;
			// This world position is cached for the distance test in SetCursorPosition.
			m_CurrentSelectedGridPosition = m_Grid.GetWorldPositionForGridPosition(m_CurrentSelectedGridCoord);
			SelectedGridCoordinateChanged(a_NewSelectedGridPosition);
		}

		private void SetCursorPosition(Vector3 a_CursorPosition)
		{
			AxialCoordinate newGridCoordinate = m_Grid.GetGridPositionForWorldPosition(a_CursorPosition);

			// A rejected position leaves the cursor where it was, so stick movement stops at the
			// edge of the allowed area.
			if(m_AllowedSelection == null || m_AllowedSelection.ContainsCoordinate(newGridCoordinate))
			{
				CursorPosition = a_CursorPosition;
				m_SelectionModel.SetPivotPosition(CursorPosition);

				// The tile only switches once the cursor is more than half of GlobalToHexUnit
				// times m_SelectedTileSizeMultiplier from the current centre. This gives some
				// hysteresis: with multiplier 1, the cursor must move past half a hex unit before
				// the selection follows.
				if ((a_CursorPosition - m_CurrentSelectedGridPosition).magnitude > HexGrid.GlobalToHexUnit * m_SelectedTileSizeMultiplier * 0.5f)
				{
					AxialCoordinate closestGridCoordinate = m_Grid.GetGridPositionForWorldPosition(a_CursorPosition);
					if (closestGridCoordinate != m_CurrentSelectedGridCoord)
					{
						ChangeSelectedGridPosition(closestGridCoordinate);
					}
				}
			}
		}

		private void MoveSelection(Vector3 a_DeltaMovement)
		{
			Vector3 newCursorPosition = CursorPosition + a_DeltaMovement;
			SetCursorPosition(newCursorPosition);
		}

		private void DragSelectionCursorToSelectedTile(float a_MovementVectorMagnitude)
		{
			// While the stick moves, the pull is only 0.01 per call, so the cursor tracks the
			// stick. After release, the pull ramps linearly to 1 over m_SelectionDragLerpTime; for
			// example, after 0.375 seconds it is 0.01 + 0.99 * 0.5 = 0.505, and at 0.75 seconds
			// the cursor lands on the tile centre.
			if(a_MovementVectorMagnitude > 0.0f)
			{
				m_SelectionDragCurrent = m_SelectionDragMinimum;
				m_TimeSinceLastMovementInput = 0.0f;
			}
			else
			{
				m_TimeSinceLastMovementInput += Time.deltaTime / m_SelectionDragLerpTime;
				m_SelectionDragCurrent = Mathf.Lerp(m_SelectionDragMinimum, m_SelectionDragMaximum, Mathf.Clamp01(m_TimeSinceLastMovementInput));
			}
		
			Vector3 desiredPosition = m_Grid.GetWorldPositionForGridPosition(m_CurrentSelectedGridCoord);
			// CursorPosition is written directly here rather than through SetCursorPosition, so no
			// allowed-selection check applies.
			CursorPosition = Vector3.Lerp(CursorPosition, desiredPosition, m_SelectionDragCurrent);
		}
		#endregion

		#region Activation Functions
		public void Activate(ESelectionMode a_SelectionMode)
		{
			Assert.Check(m_IsActive == false, "Unable to activate BattleSelectionManager. Manager is already active.");

			// m_InputLink is passed by ref so that Deactivate can remove this exact handler from
			// the stack.
			MonoSingleton<InputManager>.GetInstance().AddToInputHandlerStack(ref m_InputLink, HandleInput);
			m_IsActive = true;

			SelectionMode = a_SelectionMode;
			// The grid is read on every activation, so BattleManager.SetGrid must already have
			// been called.
			m_Grid = MonoSingleton<BattleManager>.GetInstance().Grid;

			// The tweakable is created on the first activation only and is kept across later
			// deactivations.
			if(m_TweakableComponent == null)
			{
				m_TweakableComponent = new RTTweakable<BattleSelectionManagerConfig>(this, "BattleSystem/Config/BattleSelectionManagerConfig");
			}

			CreateSelectionModel();
		}

		public void Deactivate()
		{
			Assert.Check(m_IsActive, "Unable to deactivate BattleSelectionManager. Manager is not active.");
			MonoSingleton<InputManager>.GetInstance().RemoveFromInputHandlerStack(ref m_InputLink);
			m_IsActive = false;
			m_Grid = null;

			DestroySelectionModel();
		}

		private void SelectedGridCoordinateChanged(AxialCoordinate a_NewCoordinate)
		{
			OnSelectedGridCoordinateChanged(a_NewCoordinate);
		}

		private void CreateSelectionModel()
		{
			// The assert stops a second model from being spawned while one still exists.
			Assert.Check(m_SelectionModel == null, "Could not instantiate selection model. Model already instantiated");
			GameObject selectionObjectPrefab = Resources.Load<GameObject>(SELECTION_MODEL_PREFAB_PATH);
			Assert.Check(selectionObjectPrefab != null, "Could not load selection cursor prefab at location BattleSystem/SelectionCursor");

			GameObject selectionModelObject = (GameObject)GameObject.Instantiate(selectionObjectPrefab);
			m_SelectionModel = selectionModelObject.GetComponent<BattleSelectionCursorModel>();
			Assert.Check(m_SelectionModel != null, "Could not get BattleSelectionCursorModel component from selection model");
		}

		private void DestroySelectionModel()
		{
			Assert.Check(m_SelectionModel != null, "Could not destroy selection model. No model is instantiated");
			GameObject.Destroy(m_SelectionModel.gameObject);
			m_SelectionModel = null;
		}
		#endregion

		#region Data
		private InputLink m_InputLink = new InputLink();

		//properties
		private bool m_IsActive; 
		private Vector3 m_CurrentSelectedGridPosition = new Vector3();
		private AxialCoordinate m_CurrentSelectedGridCoord = new AxialCoordinate();

		/// <summary>
		/// Both tweak fields have the same names as the fields in BattleSelectionManagerConfig.
		/// </summary>
		[RTTweakField]
		private float m_SelectionMoveSpeedMultiplier = 5.0f;

		[RTTweakField]
		private float m_SelectedTileSizeMultiplier = 1.0f;

		private RTTweakable<BattleSelectionManagerConfig> m_TweakableComponent = null;
		private float m_TimeSinceLastMovementInput = 0.0f;
		private float m_SelectionDragMinimum = 0.01f;
		private float m_SelectionDragMaximum = 1.0f;
		private float m_SelectionDragLerpTime = 0.75f; //On which value lerping speed will be half set value
		private float m_SelectionDragCurrent = 0.0f;
		private CoordinateList m_AllowedSelection = null;
		
		private HexGrid m_Grid= null;

		private BattleSelectionCursorModel m_SelectionModel = null;
		#endregion
	}
}
