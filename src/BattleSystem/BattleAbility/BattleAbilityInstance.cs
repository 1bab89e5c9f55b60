using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.BattleAbility
{
	/// <summary>
	/// Base for spawned abilities; effects are resolved against the grid when they land.
	/// </summary>
	public abstract class BattleAbilityInstance : BattleEntity
	{
		public BattleAbilityBase AbilityType { get; private set; }
		protected BattleUnit SourceUnit { get; private set; }

		protected void Initialize( BattleAbilityBase a_AbilityType, BattleUnit a_Source )
		{
			AbilityType = a_AbilityType;
			SourceUnit = a_Source;
		}

		// Apply effects at the target position, but we don't want to apply effects from other units which might inherit us (projectiles and summoned abilities)
		protected void ExecuteEffects( AxialCoordinate a_GridPosition )
		{
			// Targets are worked out at impact time, not at cast time.
			AbilityEffectEffect effectList = AbilityType.CalculateRawEffects(SourceUnit, a_GridPosition );

			foreach (AbilityEffectEffect.EffectEntry effectEntry in effectList.GetPredictedEffects())
			{
				// Game effects go first, then visuals, for each effect in turn.
				effectEntry.EffectType.ApplyEffects( SourceUnit, effectEntry.TargetList );
				effectEntry.EffectType.ApplyVisuals( effectEntry.TargetList );
			}
		}
	}    
}
