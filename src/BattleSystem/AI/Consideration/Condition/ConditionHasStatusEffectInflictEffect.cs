/*
 * Passes when the context's unit effects inflict at least one status effect; it makes no ability
 * assertion.
 */
namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	[ConditionType ( EConditionType.HasStatusEffectInflictEffect )]
	public class ConditionHasStatusEffectInflictEffect : ConditionBase
	{
		public override bool Evaluate ( DecisionContext a_Context )
		{
			return a_Context.UnitEffects.NumInflictedStatusEffectEffects > 0;
		}
	}
}
