/*
 * Maps a rectangular grid of per-node states onto the xz plane, starting at the object's world
 * position and stored row-major in one flat array. Initialize sizes the array from the serialized
 * sizes and clears it. World positions become node indices by rounding their offset divided by the
 * node size, and GridToPosition turns indices back into positions. Set, get and compare all assert
 * that the node is in range.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;
using UnityEngine;

namespace DalreDex.Dungeon.Interactable
{
	public class Grid<GridState> : DungeonObjectComponent
	{
		#region Properties

		public int GridSizeX
		{
			get { return m_GridSizeX; }
			private set { m_GridSizeX = value; }
		}

		public int GridSizeY
		{
			get { return m_GridSizeY; }
			private set { m_GridSizeY = value; }
		}

		public Vector2 GridNodeSize
		{
			get { return m_GridNodeSize; }
			set { m_GridNodeSize = value; ; }
		}
		#endregion

		[SerializeField]
		private int m_GridSizeX = 0;

		[SerializeField]
		private int m_GridSizeY = 0;

		/// <summary>
		/// Not serialized, so it stays null until Initialize or ResizeGrid allocates it; its length
		/// must equal GridSizeX * GridSizeY.
		/// </summary>
		private GridState[] m_GridState;

		[SerializeField]
		private Vector2 m_GridNodeSize = new Vector2( 1, 1 );

		#region serialization

		protected override void SerializeData( DalreDex.Saving.SavableObjectSerializer a_Serializer )
		{

		}
		#endregion

		#region unity override 

		protected override void Initialize()
		{
			base.Initialize();

			ResizeGrid( GridSizeX, GridSizeY );
			RebuildGridState();
		}

		#endregion

		public void ResizeGrid( int a_NewX, int a_NewY )
		{
			GridSizeX = a_NewX;
			GridSizeY = a_NewY;
			m_GridState = new GridState[a_NewX * a_NewY];

			RebuildGridState();
		}

		public virtual void RebuildGridState()
		{
			// A missing or mis-sized array is reallocated first, so the clearing loop below
			// indexes within bounds.
			if( m_GridState == null || m_GridState.Length != GridSizeX * GridSizeY )
			{
				ResizeGrid( GridSizeX, GridSizeY );
			}

			// Clear grid
			for( int y = 0; y < GridSizeY; ++y )
			{
				for( int x = 0; x < GridSizeX; ++x )
				{
					SetGridState( x, y, default( GridState ) );
				}
			}
		}

		public bool HasGridPosition( int a_X, int a_Y )
		{
			return a_X >= 0 && a_X < GridSizeX && a_Y >= 0 && a_Y < GridSizeY;
		}

		public void SetGridState( int a_X, int a_Y, GridState a_State )
		{
			Assert.Check( HasGridPosition( a_X, a_Y ), "SetGridState, Coordinates out of bounds" );
			// Row-major layout: on a 4 by 3 grid, node (2, 1) sits at index 2 + 1 * 4 = 6.
			m_GridState[a_X + a_Y * GridSizeX] = a_State;
		}

		public GridState GetGridState( int a_X, int a_Y )
		{
			Assert.Check( HasGridPosition( a_X, a_Y ), "GetGridState, Coordinates out of bounds" );
			return m_GridState[a_X + a_Y * GridSizeX];
		}

		public bool HasGridState( int a_X, int a_Y, GridState a_GridState )
		{
			Assert.Check( HasGridPosition( a_X, a_Y ), "HasGridState, Coordinates out of bounds" );
			// Equals decides the match, so the state type's value equality applies.
			return GetGridState( a_X, a_Y ).Equals( a_GridState );
		}

		public void PositionToGrid( Vector3 a_Position, out int out_GridX, out int out_GridY )
		{
			// Node (0, 0) is centred on the object's position, and rounding picks the nearest
			// node. With node size (1, 1), an offset of (2.4, 0.3, 1.6) yields (2, 2); world z
			// feeds grid Y.
			Vector3 localPosition = a_Position - transform.position;
			if( Mathf.Abs( localPosition.y ) < 1 )
			{
				// only valid if we are within 1 unit of the surface of the grid (which is only valid for height 0 atm btw)
				out_GridX = Mathf.RoundToInt( localPosition.x / m_GridNodeSize.x );
				out_GridY = Mathf.RoundToInt( localPosition.z / m_GridNodeSize.y );
			}
			else
			{
				// Positions one unit or more above or below the grid get 9000 on both axes, which
				// HasGridPosition rejects for any grid smaller than 9000 nodes per side.
				out_GridX = 9000;
				out_GridY = 9000;
			}
		}

		public IVector2 PositionToGrid( Vector3 a_Position )
		{
			int gridX;
			int gridY;
			PositionToGrid( a_Position, out gridX, out gridY );
			return new IVector2( gridX, gridY );
		}

		public Vector3 GridToPosition( int a_GridX, int a_GridY )
		{
			// assume the grid is on the xz plane
			var localPos = new Vector3( a_GridX * m_GridNodeSize.x, 0.0f, a_GridY * m_GridNodeSize.y );
			// For whole indices this reverses PositionToGrid and gives the node centre at the
			// grid's own height.
			return localPos + transform.position;
		}

		// Is the position within the grid range vertically and horizontally
		public bool IsWithinGrid( Vector3 a_Position )
		{
			int gridX, gridY;
			PositionToGrid( a_Position, out gridX, out gridY );

			return HasGridPosition( gridX, gridY );
		}

	}
}
