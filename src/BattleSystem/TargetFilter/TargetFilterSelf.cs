using DalreDex.StaticData;

namespace DalreDex.BattleSystem.TargetFilter
{
	/// <summary>
	/// Class which filters all targets which are not the instigating battleunit
	/// </summary>
	[TargetFilterType(ETargetFilterType.Self)]
	public class TargetFilterSelf : TargetFilterBase
	{
		/// <summary>
		/// Constructs a new TargetFilterSelf
		/// </summary>
		public TargetFilterSelf()
		{
		}

		/// <summary>
		/// Initializes this TargetFilterSelf
		/// </summary>
		protected override void OnInitialize(string a_Filter)
		{
		}

		/// <summary>
		/// Evaluates if the given target is self
		/// </summary>
		protected override bool OnEvaluate(TargetFilterContext a_Context, TargetEntry a_TargetEntry)
		{
			// The null check keeps an empty tile from matching a null source unit.
			return a_TargetEntry.TargetUnit != null && a_TargetEntry.TargetUnit == a_Context.SourceUnit;
		}

	}
}
