/*
 * Scores healing on friendly units by passing the summed heal fraction straight through the curve;
 * the total can exceed 1. The multiplier stays 1.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.HealStrengthFriendly )]
	public class ConsiderationHealStrengthFriendly : ConsiderationHealStrength
	{
		protected override EFactionRelation GetFactionRelationType()
		{
			return EFactionRelation.Friendly;
		}
		

		protected override ConsiderationResult CreateConsiderationResult ( float a_EffectiveHealUnit )
		{
			return new ConsiderationResult ( ValueCurve.Evaluate( a_EffectiveHealUnit ), 1.0f );
		}
	}
}
