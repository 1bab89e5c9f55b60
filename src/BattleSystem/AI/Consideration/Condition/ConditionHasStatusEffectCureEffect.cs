/*
 * Passes when the context's unit effects cure at least one status effect; it makes no ability
 * assertion.
 */
namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	[ConditionType ( EConditionType.HasStatusEffectCureEffect )]
	public class ConditionHasStatusEffectCureEffect : ConditionBase
	{
		public override bool Evaluate ( DecisionContext a_Context )
		{
			return a_Context.UnitEffects.NumCuredStatusEffectEffects > 0;
		}
	}
}
