/*
 * Scores healing on enemies inversely: the curve receives one minus the summed heal fraction, so
 * useful healing on enemies lowers the priority. The multiplier stays 1.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.HealStrengthEnemy )]
	public class ConsiderationHealStrengthEnemy : ConsiderationHealStrength
	{
		protected override EFactionRelation GetFactionRelationType()
		{
			return EFactionRelation.Enemy;
		}
		

		protected override ConsiderationResult CreateConsiderationResult ( float a_EffectiveHealUnit )
		{
			return new ConsiderationResult ( ValueCurve.Evaluate( 1.0f - a_EffectiveHealUnit ), 1.0f );
		}
	}
}
