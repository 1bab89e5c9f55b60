/*
 * Base for considerations that score how much of the affected units' remaining health an ability
 * would remove. Only units whose faction relation to the caster matches the subclass's relation
 * are counted. For each such unit, predicted damage already aimed at its tile is run through the
 * spell damage formula and subtracted from current health. The ability's own damage is then taken
 * as a fraction of what is left, capped at 1. The fractions add up over all units, so the total
 * can exceed 1; each subclass turns the total into a result.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.Core;
using UnityEngine;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	public abstract class ConsiderationAbilityDamageDealt : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return false; } }
		
		public abstract EFactionRelation GetFactionRelationType ();
		public abstract ConsiderationResult CreateResult ( float a_DamagePercentageDealt );


		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			Assert.Check( a_Context.Ability != null, "Consideration AbilityDamageDealt requires Ability to be set" );

			TargetFilterContext context = new TargetFilterContext( a_Context.SourceUnit );
			float damagePercentageDealt = 0.0f;
			foreach ( BattleAbilityRawUnitEffects.UnitEffect curUnitEffect in a_Context.UnitEffects.GetUnitEffects() )
			{
				if ( a_Context.SourceUnit.Faction.GetRelationTo( curUnitEffect.BattleUnit.Faction.FactionID ) == GetFactionRelationType() )
				{
					float existingDamage = 0.0f;
					AIPredictedEffects.TileEntry tile = a_Context.PredictedEffects.FindTileEntry( curUnitEffect.Coordinate );
					if ( tile != null )
					{
						float accumulativeIncomingDamage = 0.0f;
						foreach ( AIPredictedEffects.EffectEntry effect in tile.GetEffectEntries() )
						{
							if ( effect.EvaluateTarget( context, a_Context.Target ) )
							{
								accumulativeIncomingDamage += effect.RawEffects.Damage;
							}
						}
						existingDamage = BattleDamageCalculator.CalculateSpellDamage( a_Context.SourceUnit, curUnitEffect.BattleUnit, accumulativeIncomingDamage );
					}
					
					float effectiveDamageDone = BattleDamageCalculator.CalculateSpellDamage( a_Context.SourceUnit, curUnitEffect.BattleUnit, curUnitEffect.RawEffects.Damage );
					float remainingHealth = ( curUnitEffect.BattleUnit.Statistics.GetCurrentHealth() - existingDamage );
					// A unit already predicted to die adds nothing, which also keeps the division
					// away from zero or negative health.
					if ( remainingHealth > 0.0f )
					{
						// Example: health 100, predicted damage 40, this ability 30; 30 / 60 adds
						// 0.5.
						damagePercentageDealt += Mathf.Min( effectiveDamageDone / remainingHealth, 1.0f );
					}
				}
			}
						
            return CreateResult( damagePercentageDealt );
		}
	}
}
