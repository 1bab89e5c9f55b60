using UnityEngine;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.BattleSystem.Pathing
{
	/// <summary>
	/// Class which stores positional data along a chained path
	/// </summary>
	public class TilePathPosition
	{
		/// <summary>
		/// Copy constructor for TilePathPosition
		/// </summary>
		public TilePathPosition(TilePathPosition a_Other)
		{
			// Copies both indices, so seeking on the copy leaves the source untouched.
			WaypointIndex = a_Other.WaypointIndex;
			PathNodeIndex = a_Other.PathNodeIndex;
		}

		/// <summary>
		/// Standard constructor for TilePathPosition
		/// </summary>
		public TilePathPosition(int a_PathWaypointIndex, int a_PathNodeIndex)
		{
			// Indices are not checked against any chain here.
			WaypointIndex = a_PathWaypointIndex;
			PathNodeIndex = a_PathNodeIndex;
		}

		/// <summary>
		/// Gets the waypointindex
		/// </summary>
		public int WaypointIndex { get; set; }
		
		/// <summary>
		/// Gets the nodeindex
		/// </summary>
		public int PathNodeIndex { get; set; }
	}
}
