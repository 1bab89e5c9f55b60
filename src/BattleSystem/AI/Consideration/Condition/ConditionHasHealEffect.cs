/*
 * Passes when the context's unit effects include at least one heal effect; it first asserts that
 * the context has an ability set.
 */
using DalreDex.Core;


namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	[ConditionType ( EConditionType.HasHealEffect )]
	public class ConditionHasHealEffect : ConditionBase
	{
		public override bool Evaluate ( DecisionContext a_Context )
		{
			Assert.Check ( a_Context.Ability != null, "ConditionHasDamageEffect requires Ability to be set" );
			return a_Context.UnitEffects.NumHealEffects > 0;
		}
	}
}
