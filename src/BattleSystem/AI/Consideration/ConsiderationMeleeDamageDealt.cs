/*
 * Scores a melee attack on the target as the fraction of its remaining health the attack would
 * remove. The fraction is capped at 1 and curved, and the multiplier is 1. Remaining health
 * subtracts the spell damage of all predicted effects that hit both the target's tile and the
 * target, so a target already predicted to die scores 0.
 */
using DalreDex.StaticData;
using DalreDex.BattleSystem.TargetFilter;
using UnityEngine;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.MeleeDamageDealt )]
	public class ConsiderationMeleeDamageDealt : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return false; } }
		
		
		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			float existingDamage = 0.0f;
			AIPredictedEffects.TileEntry tile = a_Context.PredictedEffects.FindTileEntry( a_Context.Target.TargetGridCoordinate );
			if ( tile != null )
			{
				float accumulativeIncomingDamage = 0.0f;
				foreach ( AIPredictedEffects.EffectEntry effect in tile.GetEffectEntries() )
				{
					if ( effect.EvaluateTarget( new TargetFilterContext( a_Context.SourceUnit ), a_Context.Target ) )
					{
						accumulativeIncomingDamage += effect.RawEffects.Damage;
					}
				}
				existingDamage = BattleDamageCalculator.CalculateSpellDamage( a_Context.SourceUnit, a_Context.Target.TargetUnit, accumulativeIncomingDamage );
			}

			float effectiveDamageDone = BattleDamageCalculator.CalculateMeleeDamage( a_Context.SourceUnit, a_Context.Target.TargetUnit );
			float remainingHealth = ( a_Context.Target.TargetUnit.Statistics.GetCurrentHealth() - existingDamage );
			float damagePercentageDealt = 0.0f;
			// Example: health 50, predicted damage 20 leaves 30; a melee hit of 45 gives min(1.5,
			// 1) = 1.
			if ( remainingHealth > 0.0f )
			{
				damagePercentageDealt = Mathf.Min( effectiveDamageDone / remainingHealth, 1.0f );
			}
						
            return new ConsiderationResult ( ValueCurve.Evaluate( damagePercentageDealt ), 1.0f );
		}
	}
}
