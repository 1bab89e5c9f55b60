using DalreDex.BattleSystem.Unit;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which stores target filter context
	/// </summary>
	public class TargetFilterContext
	{
		/// <summary>
		/// Constructs a new target filter context
		/// </summary>
		public TargetFilterContext(BattleUnit a_SourceUnit)
		{
			// Filters such as Self and FactionRelation compare targets against this unit.
			SourceUnit = a_SourceUnit;
		}

		/// <summary>
		/// Gets the source unit for this target filter
		/// </summary>
		public BattleUnit SourceUnit { get; private set; }
	}
}
