/*
 * Scores how likely an ability is to inflict new status effects on units that have one relation to
 * the caster. For each affected unit whose relation to the source matches the subclass, it sums
 * the chance of every inflicted status the unit does not yet have, so statuses already present add
 * nothing. The subclass maps that sum through its curve.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Faction;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType( EConsiderationType.StatusEffectInflictEnemy )]
	public class ConsiderationStatusEffectInflictEnemy : ConsiderationStatusEffectInflict
	{
		protected override EFactionRelation GetFactionRelationType(  )
		{
			return EFactionRelation.Enemy;
		}

		protected override ConsiderationResult CreateResult( float a_BasePriority )
		{
			// Inflicting on enemies is scored directly. Chances of 0.4 and 0.3 on statuses the
			// target lacks give curve(0.7).
			float priority = ValueCurve.Evaluate( a_BasePriority );		
			return new ConsiderationResult( priority , 1.0f );
		}
	}

	[ConsiderationType( EConsiderationType.StatusEffectInflictFriendly )]
	public class ConsiderationStatusEffectInflictFriendly : ConsiderationStatusEffectInflict
	{
		protected override EFactionRelation GetFactionRelationType(  )
		{
			return EFactionRelation.Friendly;
		}

		protected override ConsiderationResult CreateResult( float a_BasePriority )
		{
			// Inflicting on allies is scored inversely. A sum of 0.3 evaluates the curve at 0.7,
			// and a sum of 0 evaluates it at 1.
			float priority = ValueCurve.Evaluate( 1.0f - a_BasePriority );
			return new ConsiderationResult( priority , 1.0f );
		}
	}

	public abstract class ConsiderationStatusEffectInflict : ConsiderationBase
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
			Core.Assert.Check( a_Context.Ability != null , "StatusEffectInflict consideration requires ability" );

			float priority = 0.0f;

			foreach( BattleAbilityRawUnitEffects.UnitEffect effect in a_Context.UnitEffects.GetUnitEffects() )
			{
				if( a_Context.SourceUnit.Faction.GetRelationTo( effect.BattleUnit.Faction.FactionID ) == GetFactionRelationType())
				{
					foreach( BattleAbility.Effect.RawAbilityEffect.StatusEffectEntry status in effect.RawEffects.GetInflictedStatusEffects() )
					{
						// The check reads the unit of the effect being summed.
						if( effect.BattleUnit.Statistics.HasStatusEffect( status.StatusEffect ) == false )
						{
							// Two enemies that each lack one 0.5-chance status together give a sum
							// of 1.0.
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
