using UnityEngine;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.BattleSystem.Pathing
{
	/// <summary>
	/// Class which represents a 'path node' between two hextiles
	/// </summary>
	public class TilePathNode
	{
		private AxialCoordinate m_GridCoordinates;
		private Vector3 m_WorldCoordinates;
		/// <summary>
		/// Cost of entering this node. Path costs are built from these values.
		/// </summary>
		private float m_MoveCost;

		/// <summary>
		/// Constructs a pathnode
		/// </summary>
		public TilePathNode(AxialCoordinate a_GridCoordinates, Vector3 a_WorldCoordinates, float a_MoveCost)
		{
			m_GridCoordinates = a_GridCoordinates;
			m_WorldCoordinates = a_WorldCoordinates;
			m_MoveCost = a_MoveCost;
		}

		/// <summary>
		/// Returns the grid coordinates of this node
		/// </summary>
		public AxialCoordinate GridCoordinates
		{
			get { return m_GridCoordinates; }
		}

		/// <summary>
		/// Returns the world coordinates of this node
		/// </summary>
		public Vector3 WorldCoordinates
		{
			get { return m_WorldCoordinates; }
		}

		/// <summary>
		/// Returns the move cost of this node
		/// </summary>
		public float MoveCost
		{
			get { return m_MoveCost; }
		}
		
	};
}
