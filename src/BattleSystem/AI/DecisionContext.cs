/*
 * Carries what an AI consideration reads to score one option. That is the acting unit, the target,
 * the ability and its computed per-unit effects, the maximum range in tiles, predicted unit
 * positions and predicted effects. The status-effect considerations read SourceUnit, Ability and
 * UnitEffects.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.AI
{
	public class DecisionContext
	{
		/// <summary>
		/// Every property is assigned only here. The private setters keep the references fixed once
		/// the context is built.
		/// </summary>
		public DecisionContext( BattleUnit a_SourceUnit, TargetEntry a_Target, BattleAbilityBase a_Ability, BattleAbilityRawUnitEffects a_UnitEffects, float a_MaxRangeInTiles, TargetList a_PredictedUnitPositions, AIPredictedEffects a_PredictedEffects ) 
		{
			SourceUnit = a_SourceUnit;
			Target = a_Target;
			Ability = a_Ability;
			UnitEffects = a_UnitEffects;
			MaxRangeInTiles = a_MaxRangeInTiles;
			PredictedUnitPositions = a_PredictedUnitPositions;
			PredictedEffects = a_PredictedEffects;
		}

		public BattleUnit SourceUnit { get; private set; }
		public TargetEntry Target { get; private set; }
		public BattleAbilityBase Ability { get; private set; }
		public BattleAbilityRawUnitEffects UnitEffects { get; private set; }
		public float MaxRangeInTiles { get; private set; }
		public TargetList PredictedUnitPositions { get; private set; }
		public AIPredictedEffects PredictedEffects { get; private set; }
	}

}
