using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.BattleSystem.Pathing
{
	/// <summary>
	/// Class which stores hinting info for pathing 
	/// </summary>
	public class TilePathingHints
	{
		/// <summary>
		/// Pathing multipliers applied per tile. Two AI constants share the value 4.0.
		/// </summary>
		public const float AIPositionOccupied = 4.0f;
		public const float AIPathedPosition = 4.0f;
		
		/// <summary>
		/// A multiplier below 1 makes hinted tiles cheaper to path through.
		/// </summary>
		public const float PathSelectorToolPositionHint = 0.75f;
		
		/// <summary>
		/// One multiplier per coordinate. Duplicates are rejected.
		/// </summary>
		private Dictionary<AxialCoordinate, float> m_TilePathingHints = new Dictionary<AxialCoordinate, float>();
		
		/// <summary>
		/// Constructs a new pathing hints object
		/// </summary>
		public TilePathingHints()
		{
		}
		
		/// <summary>
		/// Returns an empty tilepathinghints object
		/// </summary>
		public static TilePathingHints None
		{
			// Returns null, not an empty object, so callers must null-check hints before use.
			get { return null; }
		}

		/// <summary>
		/// Adds a new pathinghint to the hintlist
		/// </summary>
		public void AddHint(AxialCoordinate a_Coordinate, float a_PathingMultiplier)
		{
			// Dictionary.Add also throws on a duplicate key, so a second hint for the same tile
			// always fails.
			Assert.Check(!HasHint(a_Coordinate), "Trying to add hint to position " + a_Coordinate + " but position already has hint defined");
			
			m_TilePathingHints.Add(a_Coordinate, a_PathingMultiplier);
		}
		
		/// <summary>
		/// Removes an existing hint from the hintlist
		/// </summary>
		public void RemoveHint(AxialCoordinate a_Coordinate)
		{
			// Removing a coordinate that has no hint trips the assert.
			Assert.Check(HasHint(a_Coordinate), "Could not remove hint from position " + a_Coordinate);
						
			m_TilePathingHints.Remove(a_Coordinate);
		}
		
		/// <summary>
		/// Returns true of a hint is registered to given coordinate
		/// </summary>
		public bool HasHint(AxialCoordinate a_Coordinate)
		{
			return m_TilePathingHints.ContainsKey(a_Coordinate);
		}
		
		/// <summary>
		/// Finds the pathing multiplier defined for the given coordinate
		/// </summary>
		public bool FindHint(AxialCoordinate a_Coordinate, out float a_PathingMultiplier)
		{
			// When no hint exists, this returns false and the multiplier is 0.
			return m_TilePathingHints.TryGetValue(a_Coordinate, out a_PathingMultiplier);
		}
		
		/// <summary>
		/// Returns all path hint coordinates
		/// </summary>
		public IEnumerable<AxialCoordinate> GetHintCoordinates()
		{
			// This is a live key view. Adding or removing hints while iterating it throws.
			return m_TilePathingHints.Keys;
		}
	}
}
