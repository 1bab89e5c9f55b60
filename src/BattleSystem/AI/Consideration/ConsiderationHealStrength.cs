/*
 * Base for considerations that score how much of an ability's heal would be useful on affected
 * units of one faction relation. For each unit, it gathers predicted effects on the unit's tile
 * that target that unit. Damage landing before the cast finishes is subtracted, and all predicted
 * healing is treated as already applied. The missing health left over, divided by the ability's
 * raw heal for that unit and capped at 1, is summed across living units with the matching
 * relation.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.StaticData;
using UnityEngine;


namespace DalreDex.BattleSystem.AI.Consideration
{
	public abstract class ConsiderationHealStrength : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return false; } }

		protected abstract EFactionRelation GetFactionRelationType ();
		protected abstract ConsiderationResult CreateConsiderationResult ( float a_EffectiveHealUnit );


		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			Core.Assert.Check( a_Context.Ability != null, "Trying to evaluate a buff strength without a set ability" );

			TargetFilterContext context = new TargetFilterContext( a_Context.SourceUnit );
			float healPercentageDealt = 0.0f;
			foreach ( BattleAbilityRawUnitEffects.UnitEffect curUnitEffect in a_Context.UnitEffects.GetUnitEffects() )
			{
				float existingDamage = 0.0f;
				float existingHeal = 0.0f;
				AIPredictedEffects.TileEntry tile = a_Context.PredictedEffects.FindTileEntry( curUnitEffect.Coordinate );
				if ( tile != null )
				{
					foreach ( AIPredictedEffects.EffectEntry effect in tile.GetEffectEntries() )
					{
						if ( effect.EvaluateTarget( context, new TargetEntry( curUnitEffect.Coordinate, curUnitEffect.BattleUnit ) ) )
						{
							// Only damage landing before this cast finishes is subtracted; healing
							// counts whatever its timing. Matching effects add up.
							if ( effect.TimeToEffect < a_Context.Ability.StaticData.CastTime )
							{
								existingDamage += effect.RawEffects.Damage;
							}
							existingHeal += effect.RawEffects.Heal;
						}
					}
				}
					

				// do not apply predicted healing if I am going to kill the unit before the ability gets cast
				if ( curUnitEffect.BattleUnit.Statistics.IsAlive() && a_Context.SourceUnit.Faction.GetRelationTo( curUnitEffect.BattleUnit.Faction.FactionID ) == GetFactionRelationType() )
				{
					float remainingHealth = ( curUnitEffect.BattleUnit.Statistics.GetCurrentHealth() - existingDamage );
					// A unit predicted to drop to zero health before the cast lands adds nothing.
					if ( remainingHealth > 0.0f )
					{
						// Example: max 100, health 70, earlier damage 10 gives 60; predicted heal
						// 20 leaves 20 missing, and a raw heal of 40 adds 0.5.
						float effectiveHealUnit = ( curUnitEffect.BattleUnit.Statistics.GetMaxHealth() - ( remainingHealth + existingHeal ) );
						healPercentageDealt += Mathf.Min( effectiveHealUnit / curUnitEffect.RawEffects.Heal, 1.0f );
					}
				}
			}
						
            return CreateConsiderationResult ( healPercentageDealt );
		}
	}
}
