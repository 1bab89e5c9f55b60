/*
 * Multiplier-only check that the source unit's current mana covers the ability's casting cost;
 * equal values pass. The multiplier is 1 or 0 with no curve, and the context must have an ability
 * set.
 */
using DalreDex.BattleSystem.AI.Consideration;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.HasEnoughMana )]
	public class ConsiderationHasEnoughMana : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return false; } }
		public override bool MultiplierOnly { get { return true; } }


		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			bool checkResult = a_Context.SourceUnit.Statistics.GetCurrentMana() >= a_Context.Ability.StaticData.CastingCost;
			return new ConsiderationResult ( 0.0f, ( checkResult ? 1.0f : 0.0f ) );
		}
	}
}
