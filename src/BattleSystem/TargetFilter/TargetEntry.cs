using UnityEngine;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which represents a target (entry) which can be evaluated as a battle target
	/// </summary>
	public class TargetEntry
	{
		/// <summary>
		/// Constructs a new target entry
		/// </summary>
		public TargetEntry(AxialCoordinate a_TargetCoordinate, BattleUnit a_TargetUnit)
		{
			// The unit may be null for an empty tile. Filters have to handle that case.
			TargetGridCoordinate = a_TargetCoordinate;
			TargetUnit = a_TargetUnit;
		}

		/// <summary>
		/// Gets the battle unit at the targeted position (or null, when the position has nothing targetable)
		/// </summary>
		public BattleUnit TargetUnit { get; private set; }

		/// <summary>
		/// Gets the grid position of the targeted tile
		/// </summary>
		public AxialCoordinate TargetGridCoordinate { get; private set; }
	}
}
