/*
 * Multiplier-only check of whether the action would kill an enemy target. With no ability, melee
 * damage is used. Otherwise it uses the spell damage of the ability's raw effect on that unit, or
 * 0 when the ability does not reach it. The 1-or-0 kill flag is then passed through the curve to
 * give the multiplier, so the curve output must stay within 0–2.
 */
using DalreDex.BattleSystem.AI.Consideration;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.CanKill )]
	public class ConsiderationCanKill : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return true; } }
		
		
		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			bool checkResult = false;
			// A target that is not an enemy never counts as killable.
			if ( a_Context.SourceUnit.Faction.GetRelationTo( a_Context.Target.TargetUnit.Faction.FactionID ) == EFactionRelation.Enemy )
			{
				float actionDamage = 0.0f;
				if ( a_Context.Ability == null )
				{
					actionDamage = BattleDamageCalculator.CalculateMeleeDamage( a_Context.SourceUnit, a_Context.Target.TargetUnit );
				}
				else
				{
					BattleAbilityRawUnitEffects.UnitEffect unitEffect = a_Context.UnitEffects.FindAffectedUnit ( a_Context.Target.TargetUnit );
					if ( unitEffect != null )
					{
						actionDamage = BattleDamageCalculator.CalculateSpellDamage ( a_Context.SourceUnit, a_Context.Target.TargetUnit, unitEffect.RawEffects.Damage );
					}
				}
				
				// Health exactly equal to the damage counts as a kill.
				checkResult = ( a_Context.Target.TargetUnit.Statistics.GetCurrentHealth() <= actionDamage );
			}
			
			return new ConsiderationResult ( 0.0f, ValueCurve.Evaluate( checkResult ? 1.0f : 0.0f ) );
        }
	}
}
