/*
 * A block that slides one node at a time on its parent InteractionMoveGrid and drops when nothing
 * supports it. Move checks the target node, and DoUpdate then interpolates the position over
 * MoveTimeSeconds. OnMoveFinished snaps the block to half units and raycasts down. It then either
 * tells the grid the block moved or detaches the block and starts a gravity fall. OnCollisionEnter
 * ends a fall on an upward-facing contact, and the block is re-parented under the block it landed
 * on or under a grid that contains it. While the block slides, a player in its path is pushed
 * along by each frame's step.
 */
using DalreDex.Dungeon.Player;
using DalreDex.Utility;
using UnityEngine;
using DalreDex.Core;
using DalreDex.Core.Serialization;

namespace DalreDex.Dungeon.Interactable
{
	public class InteractionMove : InteractionBase
	{
		#region Properties

		/// <summary>
		/// Positions snap to multiples of half a unit: 1.26 becomes round(2.52) * 0.5 = 1.5.
		/// </summary>
		private static readonly Vector3 SNAP_SIZE = new Vector3( 0.5f, 0.5f, 0.5f );

		public float MoveTimeSeconds
		{
			get { return m_MoveTimeSeconds; }
		}

		[SerializeField]
		private float m_MoveTimeSeconds = 1;

		#endregion

		#region Member variables		
		
		/// <summary>
		/// Null while the block is off any grid, for example between leaving a grid at the start of
		/// a fall and landing in another.
		/// </summary>
		private InteractionMoveGrid m_ParentGrid;
		private bool m_IsMoving;
		private Vector3 m_SourcePosition;
		private Vector3 m_DestinationPosition;
		/// <summary>
		/// Position at the start of the current frame's step; the present position minus this value
		/// is the push applied to a player.
		/// </summary>
		private Vector3 m_LastPosition;
		/// <summary>
		/// Goes from 0 at the start of a move to 1 at the destination.
		/// </summary>
		private float m_MovementLerpFactor;

		/// <summary>
		/// The layer the block had before its fall, put back on landing.
		/// </summary>
		private int m_PreFallLayerID;

		private const float MINIMUM_FALL_DISTANCE = 1.0f;
		private bool m_IsFalling;		

		private const float RAYCAST_HEIGHT_OFFSET_EPSILON = 0.01f;

		#endregion

		#region serialization

		protected override void SerializeData( DalreDex.Saving.SavableObjectSerializer a_Serializer )
		{
			base.SerializeData( a_Serializer );

			// Serialize takes the flag by reference, so it can change on load. If a saved false
			// arrives while this block still has a grid, the block leaves that grid. When writing,
			// the value stays as computed and the branch is skipped.
			bool parentGridNotNull = m_ParentGrid != null;
			a_Serializer.Serialize( ref parentGridNotNull );
			if( !parentGridNotNull && m_ParentGrid != null )
			{
				UnregisterFromParentGrid();
			}

			a_Serializer.Serialize( ref m_IsFalling );
			a_Serializer.Serialize( ref m_PreFallLayerID ); 
		}

		public override void OnSaveStateRestored()
		{
			base.OnSaveStateRestored();

			// The grid link is not saved; it is recovered from the restored parent, which must
			// exist because transform.parent is dereferenced.
			m_ParentGrid = transform.parent.GetComponent<InteractionMoveGrid>();
			if( m_ParentGrid != null )
			{
				m_ParentGrid.NotifyObjectMoved();
			}

			// A block saved mid-fall gets its gravity and non-walkable layer set again.
			if( m_IsFalling )
			{					
				OnFallStart();
			}
		}

		#endregion

		#region unity override

		protected override void Initialize()
		{
			base.Initialize();

			m_ParentGrid = transform.parent.GetComponent<InteractionMoveGrid>();
			// Every movable block must start as a child of a game object that carries the grid it
			// moves on.
			Assert.Check( m_ParentGrid != null, "Parent object of game object " + gameObject.name + "does not have a movement grid component" );
			m_ParentGrid.RegisterMovableObject( this );
		}

		#endregion

		#region Interactions

		public override void RegisterInteractions( InteractableObject a_Object )
		{
			a_Object.RegisterInteraction( InteractionType.Move, this );
		}
		#endregion

		#region Update

		protected override void DoUpdate()
		{
			// Physical movement of the box.
			if( m_IsMoving )
			{
				// Recorded before stepping, so MoveObjectFromCollision pushes by exactly this
				// frame's movement.
				m_LastPosition = transform.position;

				m_MovementLerpFactor += Time.deltaTime / m_MoveTimeSeconds;
				if( m_MovementLerpFactor > 1 )
				{
					m_MovementLerpFactor = 1;
					m_IsMoving = false;
					// This call runs before the line below writes the destination position, so its
					// snap and raycast work on the position from the previous step.
					OnMoveFinished();
				}
				transform.position = Vector3.Lerp( m_SourcePosition, m_DestinationPosition, m_MovementLerpFactor );
			}
		}

		#endregion

		private void OnMoveFinished()
		{
			
				transform.localPosition = SnapPosition( transform.localPosition );

				RaycastHit floorHit;
				// The ray starts a hundredth of a unit above the pivot, so a floor level with the
				// pivot still counts as a hit. Support needs a hit closer than
				// MINIMUM_FALL_DISTANCE; a floor 1 unit or more below also starts a fall.
				bool hasFloorBelow = Physics.Raycast( transform.position + Vector3.up * RAYCAST_HEIGHT_OFFSET_EPSILON, Vector3.down, out floorHit );

				// If the ray hits nothing, the block is unsupported and falls.
				if( hasFloorBelow && floorHit.distance < MINIMUM_FALL_DISTANCE )
				{
					m_ParentGrid.NotifyObjectMoved();
				}
				else
				{
					//disable interaction on object to prevent pulling while falling in the void
					IsInteractable = false;
					// Leaving the grid moves the block under the grid's own parent and clears
					// m_ParentGrid before the fall begins.
					UnregisterFromParentGrid();
					m_IsFalling = true;
					OnFallStart();
				}				
		}

		private void UnregisterFromParentGrid()
		{
			transform.parent = m_ParentGrid.transform.parent;
			m_ParentGrid.DeregisterMovableObject( this );
			m_ParentGrid = null;
		}

		public bool Move( int a_DeltaGridX, int a_DeltaGridY )
		{
			bool hasMoved = false;

			// A block that is already sliding, or switched off by melting, by falling or by its
			// saved flag, refuses new moves and returns false.
			if( !m_IsMoving && IsInteractable )
			{
				int currentGridX, currentGridY;
				m_ParentGrid.PositionToGrid( transform.position, out currentGridX, out currentGridY );
				// Targets are relative: a block at node (2, 3) moved by (1, 0) aims for node (3,
				// 3).
				int gridX = currentGridX + a_DeltaGridX;
				int gridY = currentGridY + a_DeltaGridY;

				if( !PlayerIsAtGridPosition( gridX, gridY ) && m_ParentGrid.CanMoveToGrid( gridX, gridY ) )
				{
					m_IsMoving = true;
					m_MovementLerpFactor = 0;
					m_SourcePosition = transform.position;
					m_DestinationPosition = m_ParentGrid.GridToPosition( gridX, gridY );
					// Only x and z come from the grid; keeping the current height keeps the slide
					// level.
					m_DestinationPosition.y = transform.position.y;

					// set last position in case we interact with other objects instantly
					m_LastPosition = transform.position;

					hasMoved = true;
				}
			}

			return hasMoved;
		}

		private bool PlayerIsAtGridPosition( int a_GridX, int a_GridY )
		{
			bool isInPosition = false;

			// The player is looked up by tag on every call; a player outside the grid never blocks
			// a node.
			GameObject playerObject = GameObject.FindWithTag( "Player" );
			if( m_ParentGrid.IsWithinGrid( playerObject.transform.position ) )
			{
				var playerGridPosition = m_ParentGrid.PositionToGrid( playerObject.transform.position );
				isInPosition = playerGridPosition.x == a_GridX && playerGridPosition.y == a_GridY;
			}

			return isInPosition;
		}

		#region collision handling 

		protected override void OnCollisionEnter( Collision a_Collision )
		{
			base.OnCollisionEnter( a_Collision );

			if( m_IsMoving )
			{
				//Check for player collision while interactable :)
				if( IsPlayerObject( a_Collision.gameObject ) )
				{
					Vector3 dirToObjectTarget = ( ( m_DestinationPosition - m_SourcePosition ).normalized );
					Vector3 dirToPlayer = ( a_Collision.gameObject.transform.position - transform.position );
					// dirToPlayer is not normalized, so distance counts. Moving along +x, a player
					// at offset (1, 0, 0) gives 1 and is pushed; a player at (0.5, 0, 0.5) gives
					// 0.5 and is not.
					float dt = Vector3.Dot( dirToObjectTarget, dirToPlayer );
					if( dt > 0.707f )
					{
						MoveObjectFromCollision( a_Collision.contacts[0].thisCollider, a_Collision.contacts[0].otherCollider );
					}
				}
			}
			else
			{
				if( m_IsFalling )
				{
					//check if we can interact with peak collider :)
					float dotProduct = Vector3.Dot( a_Collision.contacts[0].normal, Vector3.up );
					// 0.9 accepts contact normals within about 26 degrees of straight up, so
					// brushing a wall while dropping does not end the fall.
					if( dotProduct > 0.9f )
					{
						m_IsFalling = false;
						OnFallFinished( a_Collision.collider.gameObject );
					}
				}
			}
		}

		protected override void OnCollisionStay( Collision a_Collision )
		{
			base.OnCollisionStay( a_Collision );

			//Check for player collision while interactable :)
			if( m_IsMoving && IsPlayerObject( a_Collision.gameObject ) )
			{
				Vector3 dirToObjectTarget = ( ( m_DestinationPosition - m_SourcePosition ).normalized );
				Vector3 dirToPlayer = ( a_Collision.gameObject.transform.position - transform.position );
				float dt = Vector3.Dot( dirToObjectTarget, dirToPlayer );
				if( dt > 0.707f )
				{
					MoveObjectFromCollision( a_Collision.contacts[0].thisCollider, a_Collision.contacts[0].otherCollider );
				}
			}
		}

		private bool IsPlayerObject( GameObject a_Object )
		{
			return a_Object.GetComponent<PlayerAvatar>() != null;
		}

		private void MoveObjectFromCollision( Collider a_ThisCollider, Collider a_OtherCollider )
		{
			// Objects on the world geometry layer are never pushed.
			if( a_OtherCollider.gameObject.layer != MonoSingleton<LayerManager>.GetInstance().WorldGeometryLayerId )
			{
				Vector3 movementVector = transform.position - m_LastPosition;
				// Moves the other collider one step at a time until the bounds separate; a zero
				// movement vector skips this loop.
				while( movementVector != Vector3.zero && a_ThisCollider.bounds.Intersects( a_OtherCollider.bounds ) )
				{
					a_OtherCollider.gameObject.transform.position += movementVector;
				}
			}
		}

		#endregion

		#region falling handling

		private void OnFallStart()
		{
			//allow rigidbody to move vertically only and to be affected by gravity
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			rigidbody.useGravity = true;

			// store walkable layer and set to non walkable layer -- so enemies wont come :P
		    m_PreFallLayerID = gameObject.layer;
            SetLayerRecursively( gameObject, MonoSingleton<LayerManager>.GetInstance().NonWalkableLayerId );
		}

		private void OnFallFinished( GameObject a_CollidedWith )
		{
			// if only collided with player, continue falling
			if( !IsPlayerObject( a_CollidedWith ) )
			{
				// set back movement settings 
				rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
				// With Y now frozen as well, the landed block is fixed in place and no longer
				// pulled by gravity.
				rigidbody.useGravity = false;

				// set walkable/non walkable
				SetLayerRecursively( gameObject, m_PreFallLayerID );

				//snap to grid and check for boundaries
				transform.localPosition = SnapPosition( transform.localPosition );

				//check if collided with an interactible thingy, if so parent this object to it :(
				if( a_CollidedWith.transform.parent.GetComponent<InteractionMove>() != null )
				{
					// Landing on a child of another movable block parents this block under that
					// block's parent. The block then has no grid, and its interaction stays off.
					transform.parent = a_CollidedWith.transform.parent;
				}
				else
				{
					//correct parenting
					Vector3 impactPosition = transform.position;
					// Otherwise the grid whose range holds the landing point adopts the block and
					// turns interaction back on. If no grid holds that point, the block stays
					// detached and non-interactable.
					InteractionMoveGrid newParentGrid = FindMoveGridContaining( impactPosition );
					if( newParentGrid != null )
					{
						transform.parent = newParentGrid.transform;
						m_ParentGrid = newParentGrid;
						m_ParentGrid.RegisterMovableObject( this );
						IsInteractable = true;
					}
				}
			}
		}

		private InteractionMoveGrid FindMoveGridContaining( Vector3 a_Position )
		{
			InteractionMoveGrid moveGrid = null;

			// Scans every InteractionMoveGrid in the scene and takes the first whose nodes include
			// the position, or returns null.
			InteractionMoveGrid[] moveGrids = GameObject.FindObjectsOfType<InteractionMoveGrid>();
			foreach( var grid in moveGrids )
			{
				int gridX, gridY;
				grid.PositionToGrid( a_Position, out gridX, out gridY );
				if( grid.HasGridPosition( gridX, gridY ) )
				{
					// The landing node must be free on that grid.
					Assert.Check( grid.HasGridState( gridX, gridY, InteractionMoveGrid.EGridState.Free ), "Grid has grid state but position is not free." );
					moveGrid = grid;
					break;
				}
			}

			return moveGrid;
		}

		#endregion

		#region helper functions

		private Vector3 SnapPosition( Vector3 a_Position )
		{
			a_Position.x = Mathf.Round( a_Position.x / SNAP_SIZE.x ) * SNAP_SIZE.x;
			a_Position.y = Mathf.Round( a_Position.y / SNAP_SIZE.y ) * SNAP_SIZE.y;
			a_Position.z = Mathf.Round( a_Position.z / SNAP_SIZE.z ) * SNAP_SIZE.z;
			return a_Position;
		}

		#endregion
	}
}
