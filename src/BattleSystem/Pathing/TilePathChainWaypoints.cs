using UnityEngine;
using System.Collections.Generic;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.BattleSystem.Pathing
{
	/// <summary>
	/// Class which manages a list of waypoints to build a path from
	/// </summary>
	public class TilePathChainWaypoints
	{
		/// <summary>
		/// The first entry is always the start position given to the constructor.
		/// </summary>
		private List<AxialCoordinate> m_WaypointList = new List<AxialCoordinate>();
		/// <summary>
		/// None is null, so a new list carries no hints until some are assigned.
		/// </summary>
		private TilePathingHints m_PathingHints = TilePathingHints.None;
		
		/// <summary>
		/// Constructs a path with the specified start point
		/// </summary>
		public TilePathChainWaypoints(AxialCoordinate a_StartPosition)
		{
			// A path built this way holds only its start point until more waypoints are added.
			AddWaypoint(a_StartPosition);
		}
		
		/// <summary>
		/// Constructs a path with the specified start and waypoint
		/// </summary>
		public TilePathChainWaypoints(AxialCoordinate a_StartPosition, AxialCoordinate a_FirstWaypoint)
		{
			AddWaypoint(a_StartPosition);
			AddWaypoint(a_FirstWaypoint);
		}
		
		
		/// <summary>
		/// Returns/sets the hints in this waypointlist
		/// </summary>
		public TilePathingHints PathingHints
		{
			get { return m_PathingHints; }
			set { m_PathingHints = value; }
		}
		
		/// <summary>
		/// Adds a new waypoint to the list
		/// </summary>
		public void AddWaypoint(AxialCoordinate a_Waypoint)
		{
			m_WaypointList.Add(a_Waypoint);
		}
		
		/// <summary>
		/// Returns the number of waypoints
		/// </summary>
		public int GetWaypointCount()
		{
			return m_WaypointList.Count;
		}
		
		/// <summary>
		/// Returns the waypoint at the specified index
		/// </summary>
		public AxialCoordinate GetWaypointByIndex(int a_Index)
		{
			return m_WaypointList[a_Index];
		}
	}
}
