using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which defines a list of effect targets
	/// </summary>
	public class TargetList : IEnumerable<TargetEntry>
	{
		/// <summary>
		/// Empty constructor
		/// </summary>
		public TargetList()
		{
			m_TargetList = new List<TargetEntry>();
		}

		/// <summary>
		/// Constructs a TargetList having a single target
		/// </summary>
		public TargetList(TargetEntry a_TargetEntry)
		{
			m_TargetList = new List<TargetEntry>(1);
			m_TargetList.Add(a_TargetEntry);
		}
		
		/// <summary>
		/// Copy constructor
		/// </summary>
		public TargetList(TargetList a_Other)
		{
			// Shallow copy. Both lists share the same TargetEntry objects.
			m_TargetList = new List<TargetEntry>(a_Other.m_TargetList.Count);
			
			foreach(TargetEntry target in a_Other.m_TargetList)
			{
				m_TargetList.Add(target);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Adds a new target to the list
		/// </summary>
		public void AddTarget(TargetEntry a_Target)
		{
			m_TargetList.Add(a_Target);
		}

		/// <summary>
		/// Returns an iterator for this target entry
		/// </summary>
		public IEnumerator<TargetEntry> GetEnumerator()
		{
			return m_TargetList.GetEnumerator();
		}

		/// <summary>
		/// Finds an entry in this list using the specified predicate
		/// </summary>
		public TargetEntry Find(Predicate<TargetEntry> a_Predicate)
		{
			// Returns the first match in insertion order, or null if none matches.
			TargetEntry ret = null;

			foreach(TargetEntry entry in m_TargetList)
			{
				if(a_Predicate.Invoke(entry))
				{
					ret = entry;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Creates a TargetList containing all tiles in the specified range, starting from a given axial coordinate inside the given hexgrid
		/// </summary>
		public static TargetList CreateTargetListForArea(HexGrid a_Grid, AxialCoordinate a_Center, int a_Range)
		{
			TargetList ret = new TargetList();

			HexTileEnumerator tileenumerator = a_Grid.GetTilesInArea(a_Center, a_Range);

			foreach(HexTile tile in tileenumerator)
			{
				// Null when the tile is unoccupied. Every tile in the area is listed anyway.
				BattleUnit targetunit = a_Grid.FindOccupyingBattleUnit(tile.GridPosition);
				TargetEntry entry = new TargetEntry(tile.GridPosition, targetunit);
				ret.AddTarget(entry);
			}

			return ret;
		}
		
		/// <summary>
		/// Creates a TargetList containing all battle units in the scene
		/// </summary>
		public static TargetList CreateTargetListForAllUnits(BattleUnitManager a_Manager)
		{
			TargetList ret = new TargetList();
			
			IEnumerable<BattleUnit> unitlist = a_Manager.GetAllUnits();

			foreach(BattleUnit unit in unitlist)
			{
				// Includes every unit from the manager, alive or not. Filters narrow this list
				// later.
				ret.AddTarget(
					new TargetEntry(unit.GridPosition, unit));
			}
			
			return ret;
		}
		
		private List<TargetEntry> m_TargetList;
	}
}
