using DalreDex.StaticData;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which evaluates each target to determine if only alive battle units are left over
	/// </summary>
	[TargetFilterType(ETargetFilterType.AliveUnitsOnly)]
	public class TargetFilterAliveUnitsOnly : TargetFilterBase
	{
		/// <summary>
		/// Constructs a new TargetFilterAliveUnitsOnly
		/// </summary>
		public TargetFilterAliveUnitsOnly()
		{
		}

		/// <summary>
		/// Initializes the target filter
		/// </summary>
		protected override void OnInitialize(string a_Filter)
		{
		}

		/// <summary>
		/// Evaluates the given target
		/// </summary>
		protected override bool OnEvaluate(TargetFilterContext a_Context, TargetEntry a_TargetEntry)
		{
			// Empty tiles fail this check. When the filter is inverted, they pass.
			return (a_TargetEntry.TargetUnit != null && a_TargetEntry.TargetUnit.Statistics.IsAlive());
		}
	}
}
