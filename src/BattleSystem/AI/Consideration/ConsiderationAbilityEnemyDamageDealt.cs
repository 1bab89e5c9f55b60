/*
 * Scores damage to enemies by passing the summed fraction through the curve. The multiplier is 1
 * above 0.01 and 0 otherwise, so a negligible hit zeroes the action.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.AbilityEnemyDamageDealt )]
	public class ConsiderationAbilityEnemyDamageDealt : ConsiderationAbilityDamageDealt
	{
		public override EFactionRelation GetFactionRelationType()
		{
			return EFactionRelation.Enemy;
		}


		public override ConsiderationResult CreateResult ( float a_DamagePercentageDealt )
		{
			return new ConsiderationResult ( ValueCurve.Evaluate( a_DamagePercentageDealt ), a_DamagePercentageDealt > 0.01f ? 1.0f : 0.0f );
		}
	}
}
