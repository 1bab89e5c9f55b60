using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.BattleSystem.Pathing
{
	/// <summary>
	/// Represents a path across one or multiple hextiles
	/// </summary>
	public class TilePathChain
	{
		/// <summary>
		/// Sum of the TotalPathingCost of every TilePath in the chain; a truncation sums the
		/// remaining ones again.
		/// </summary>
		private float m_TotalPathingCost;
		private List<TilePathChainEntry> m_WaypointList = new List<TilePathChainEntry>();
		private bool m_PathIsValid = true;
		
		/// <summary>
		/// Total cost to travel this path
		/// </summary>
		public float TotalPathingCost
		{
			get { return m_TotalPathingCost; }
		}
		
		/// <summary>
		/// Adds a new waypoint to the path
		/// </summary>
		public void AddWaypoint(AxialCoordinate a_GridStart, AxialCoordinate a_GridEnd, TilePath a_Path)
		{
			TilePathChainEntry newentry = new TilePathChainEntry();
			
			newentry.m_GridStart = a_GridStart;
			newentry.m_GridEnd = a_GridEnd;
			newentry.m_Path = a_Path;
			
			// Cost is accumulated when a segment is added. Segments costing 2.5 and 3 give a total
			// of 5.5.
			m_TotalPathingCost += newentry.m_Path.TotalPathingCost;
			
			m_WaypointList.Add(newentry);
		}
		
		
		/// <summary>
		/// Returns the number of waypoints in this path
		/// </summary>
		public int GetWaypointCount()
		{
			return m_WaypointList.Count;
		}
		
		/// <summary>
		/// Returns the waypoint at the specified index
		/// </summary>
		public TilePathChainEntry GetWaypointByIndex(int a_Index)
		{
			return m_WaypointList[a_Index];
		}
		
		/// <summary>
		/// Returns an IEnumerable to iterate over all pathing chain entries
		/// </summary>
		public IEnumerable<TilePathChainEntry> GetWaypoints()
		{
			return m_WaypointList;
		}
		
		/// <summary>
		/// Truncates the path after the specified path entry
		/// </summary>
		public void RemoveWaypointsAfter(TilePathChainEntry a_PathEntry)
		{
			// Matches by reference. If the entry is not in the chain, FindIndex yields -1 and
			// RemoveRange(0, Count) empties the whole list.
			int waypointindex = m_WaypointList.FindIndex( delegate(TilePathChainEntry obj) { return obj == a_PathEntry; } );
			m_WaypointList.RemoveRange(waypointindex + 1, m_WaypointList.Count - waypointindex - 1);
			// Summed again from what is left, as the kept entry's path may itself have been shrunk.
			m_TotalPathingCost = 0;
			foreach (TilePathChainEntry entry in m_WaypointList)
			{
				m_TotalPathingCost += entry.m_Path.TotalPathingCost;
			}
		}
		
		
		/// <summary>
		/// Sets if the path is valid or not
		/// </summary>
		/// <param name='a_ValidState'>
		/// The new validation state
		/// </param>
		public void SetValid(bool a_ValidState)
		{
			m_PathIsValid = a_ValidState;
		}
		
		/// <summary>
		/// Returns if the path is valid
		/// </summary>
		public bool IsValid()
		{
			return m_PathIsValid;
		}
		
		/// <summary>
		/// Returns a new path position across the path chain given a source position
		/// </summary>
		public TilePathPosition Seek(TilePathPosition a_Source, int a_NumNodes)
		{
			// Works on a copy so the caller's position is left unchanged.
			TilePathPosition newplayerpos = new TilePathPosition(a_Source);
			
			while(a_NumNodes > 0)
			{
				// If used all entries of a waypoint, use last element as destination position
				if(newplayerpos.WaypointIndex >= GetWaypointCount())
				{
					// Seeking past the end clamps to the last node of the last segment.
					newplayerpos.WaypointIndex = GetWaypointCount() - 1;
					newplayerpos.PathNodeIndex = GetWaypointByIndex(newplayerpos.WaypointIndex).m_Path.GetPathLength() - 1;
					break;
				}

				TilePathChainEntry playerpath = GetWaypointByIndex(newplayerpos.WaypointIndex);
				// Steps still available inside the current segment. A path of length 5 at node 1
				// leaves 3.
				int remainingentries = playerpath.m_Path.GetPathLength() - 1 - newplayerpos.PathNodeIndex;

				if(remainingentries >= a_NumNodes)
				{
					newplayerpos.PathNodeIndex += a_NumNodes;
					a_NumNodes = 0;
				}
				else
				{
					// Moving to node 0 of the next segment consumes no step. With two segments of
					// length 4, seeking 4 from (0,1) uses 2 steps to reach the end, then 2 more,
					// ending at (1,2).
					a_NumNodes -= remainingentries;
					newplayerpos.WaypointIndex++;
					newplayerpos.PathNodeIndex = 0;
				}
			}
			
			return newplayerpos;
		}

		/// <summary>
		/// Returns the number of nodes between the two given positions
		/// </summary>
		public int GetNumberOfNodesBetween(TilePathPosition a_Start, TilePathPosition a_End)
		{
			int numnodes = 0;
			int startindex = a_Start.PathNodeIndex;

			for(int i = a_Start.WaypointIndex; i <= a_End.WaypointIndex; i++)
			{
				if(i == a_End.WaypointIndex)
				{
					// The last segment counts only up to the end node.
					numnodes += a_End.PathNodeIndex - startindex;
				}
				else
				{
					// An earlier segment counts its last index minus the start index. From (0,1)
					// to (1,2) over two segments of length 4 gives 2 + 2 = 4.
					numnodes += m_WaypointList[i].m_Path.GetPathLength() - 1 - startindex;
				}

				// Only the first segment starts partway in.
				startindex = 0;
			}

			return numnodes;
		}


		/// <summary>
		/// Returns the TilePathNode at the specified position in the chained path
		/// </summary>
		public TilePathNode GetNode(TilePathPosition a_Position)
		{
			return m_WaypointList[a_Position.WaypointIndex].m_Path.GetByIndex(a_Position.PathNodeIndex);
		}


		/// <summary>
		/// Returns the position of the last entry in the path
		/// </summary>
		public TilePathPosition GetEnd()
		{
			// Throws on an empty chain.
			return new TilePathPosition(m_WaypointList.Count - 1, m_WaypointList[m_WaypointList.Count - 1].m_Path.GetPathLength() - 1);
		}
		
		/// <summary>
		/// Returns the world coordinates of the specified position between its two respective path locations
		/// </summary>
		public Vector3 GetPosition(TilePathPosition a_Position, float a_NodeProgressUnit)
		{
			TilePathChainEntry chainentry = GetWaypointByIndex(a_Position.WaypointIndex);

			TilePathNode startnode = chainentry.m_Path.GetByIndex(a_Position.PathNodeIndex);
			TilePathNode endnode = startnode;

			// Not the last waypoint in the chain - lerp between grids
			if(a_Position.PathNodeIndex < chainentry.m_Path.GetPathLength() - 1)
			{
				endnode = chainentry.m_Path.GetByIndex(a_Position.PathNodeIndex + 1);
			}

			// Vector3.Lerp clamps progress to 0..1, so 0.5 is halfway to the next node.
			return Vector3.Lerp(startnode.WorldCoordinates, endnode.WorldCoordinates, a_NodeProgressUnit);
		}

		/// <summary>
		/// Class which stores individual <see cref="TilePath"/> segments which are part of this path chain
		/// </summary>
		public class TilePathChainEntry
		{
			public AxialCoordinate m_GridStart;
			public AxialCoordinate m_GridEnd;
			public TilePath m_Path;
		}
	};
}
