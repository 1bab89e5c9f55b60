/*
 * Scores damage to friendly units inversely by curving one minus the summed fraction. Because
 * fractions can sum past 1, the curve input can go negative. The multiplier stays 1.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.AbilityFriendlyDamageDealt )]
	public class ConsiderationAbilityFriendlyDamageDealt : ConsiderationAbilityDamageDealt
	{
		public override EFactionRelation GetFactionRelationType()
		{
			return EFactionRelation.Friendly;
		}


		public override ConsiderationResult CreateResult ( float a_DamagePercentageDealt )
		{
			return new ConsiderationResult ( ValueCurve.Evaluate( 1.0f - a_DamagePercentageDealt ), 1.0f );
		}
	}
}
