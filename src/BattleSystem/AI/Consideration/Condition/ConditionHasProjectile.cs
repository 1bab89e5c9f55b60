/*
 * Passes when the context's ability has a projectile; it asserts the ability is set before calling
 * it.
 */
using DalreDex.Core;


namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	[ConditionType ( EConditionType.HasProjectile )]
	public class ConditionHasProjectile : ConditionBase
	{
		public override bool Evaluate ( DecisionContext a_Context )
		{
			Assert.Check ( a_Context.Ability != null, "HasProjectile condition needs ability." );
			return a_Context.Ability.HasProjectile();
		}
	}
}
