/*
 * Scores how much an ability would cure status effects on units that have one relation to the
 * caster. Evaluate walks the ability's computed per-unit effects and keeps the units whose faction
 * relation to the source unit matches the subclass. For those units it sums the chance of each
 * cured status the unit currently has. The subclass then maps that sum through its curve.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Faction;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType( EConsiderationType.StatusEffectCureEnemy )]
	public class ConsiderationStatusEffectCureEnemy : ConsiderationStatusEffectCure
	{
		protected override EFactionRelation GetFactionRelationType(  )
		{
			return EFactionRelation.Enemy;
		}

		protected override ConsiderationResult CreateResult( float a_BasePriority )
		{
			// Curing enemies is scored inversely and clamped. A sum of 0.75 evaluates the curve at
			// 0.25, and any sum of 1 or more evaluates it at 0, so the input stays within 0 to 1.
			float priority = ValueCurve.Evaluate( 1.0f - Mathf.Min( 1.0f , a_BasePriority ) );
			
			return new ConsiderationResult( priority , 1.0f );
		}
	}

	[ConsiderationType( EConsiderationType.StatusEffectCureFriendly )]
	public class ConsiderationStatusEffectCureFriendly : ConsiderationStatusEffectCure
	{
		protected override EFactionRelation GetFactionRelationType(  )
		{
			return EFactionRelation.Friendly;
		}

		protected override ConsiderationResult CreateResult( float a_BasePriority )
		{
			// Friendly cures feed the raw sum to the curve. For example, cured chances of 0.5 and
			// 0.25 on one ally give curve(0.75).
			float priority = ValueCurve.Evaluate( a_BasePriority );
			return new ConsiderationResult( priority , 1.0f );
		}
	}

	public abstract class ConsiderationStatusEffectCure : ConsiderationBase
	{
		protected override bool RequiresCurve
		{
			get { return true; }
		}

		public override bool MultiplierOnly
		{
			get { return false; }
		}

		public override ConsiderationResult Evaluate( DecisionContext a_Context )
		{
			Core.Assert.Check( a_Context.Ability != null , "StatusEffectCure consideration requires ability" );

			float priority = 0.0f;

			foreach( BattleAbilityRawUnitEffects.UnitEffect effect in a_Context.UnitEffects.GetUnitEffects() )
			{
				if( a_Context.SourceUnit.Faction.GetRelationTo( effect.BattleUnit.Faction.FactionID ) == GetFactionRelationType())
				{
					foreach( BattleAbility.Effect.RawAbilityEffect.StatusEffectEntry status in effect.RawEffects.GetCuredStatusEffects() )
					{
						// Don't care about the information (for now?) if the target did not have the status, but now has it.
						if( effect.BattleUnit.Statistics.HasStatusEffect( status.StatusEffect ) )
						{
							// Chances add across statuses and across matching units, so the sum
							// can grow with the number of targets.
							priority += status.Chance;
						}
					}
				}
			}

			return CreateResult( priority );
		}

		protected abstract EFactionRelation GetFactionRelationType();

		protected abstract ConsiderationResult CreateResult( float a_BasePriority );
	}

}
