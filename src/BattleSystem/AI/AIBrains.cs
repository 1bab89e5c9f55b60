/*
 * Chooses and issues one action for a single unit. InitializeFromStaticData builds the list of
 * action entries once. Each call to EvaluateAndExecuteHighestPriorityAction then takes a fresh
 * snapshot of pending effects from the battle and asks every entry for its candidate targets. It
 * scores each target the action accepts and executes only the best-scoring one. A score is the
 * action's consideration score scaled by a random factor drawn per entry on each evaluation, so
 * entries with close scores can trade places between calls.
 */
using UnityEngine;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.AI.Action;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.BattleAbility.Effect;
using System.Collections.Generic;

namespace DalreDex.BattleSystem.AI
{
	public class AIBrains
	{
		/// <summary>
		/// Pairs an action object with this unit's random priority range and the ability the action
		/// uses; the ability can be null, which CreateDecisionContext allows for.
		/// </summary>
		private class ActionEntry
		{
			public ActionBase Action											{ get; set; }

			public float PriorityModifierMin									{ get; set; }
			public float PriorityModifierMax									{ get; set; }

			public BattleAbilityBase BattleAbility								{ get; set; }
		}

		/// <summary>
		/// One scored candidate, holding the action and the decision context for the target it was
		/// scored on, so the winner can be executed without rebuilding its context.
		/// </summary>
		private class ActionPriority
		{
			public float Priority												{ get; set; }

			public DecisionContext Context										{ get; set; }

			public ActionBase Action											{ get; set; }
		}

		private readonly List< ActionEntry > m_AvailableActions = new List< ActionEntry >();

		public				AIBrains( BattleUnit a_Unit )
		{
			ControllingUnit = a_Unit;
		}

		public	BattleUnit	ControllingUnit											{ get; private set; }


		public void			InitializeFromStaticData( BattleUnitData.AIAction[] a_AIData )
		{
			foreach( BattleUnitData.AIAction actionData in a_AIData )
			{
				ActionEntry entry				= new ActionEntry();

				entry.Action					= ActionFactory.CreateActionByActionID( actionData.ActionID );
				entry.PriorityModifierMin		= actionData.PriorityModifierMin;
				entry.PriorityModifierMax		= actionData.PriorityModifierMax;
				entry.BattleAbility				= ControllingUnit.Abilities.FindAbilityByID( actionData.AbilityID );

				m_AvailableActions.Add( entry );
			}
		}

		public float		EvaluateAndExecuteHighestPriorityAction()
		{
			List< ActionPriority > possibleDecisions	= new List< ActionPriority >();

			HexGrid hexGrid								= MonoSingleton< BattleManager >.GetInstance().Grid;
			BattleUnitManager unitManager				= MonoSingleton< BattleManager >.GetInstance().UnitManager;

			AIPredictedEffects predictedEffects			= new AIPredictedEffects( MonoSingleton< BattleManager >.GetInstance().EntityManager );

			foreach( ActionEntry entry in m_AvailableActions )
			{
				// One factor per entry, shared by all of its targets: with a consideration score
				// of 0.8 and a range of 0.9 to 1.1, every target of this entry scores between 0.72
				// and 0.88.
				float priorityModifier					= Random.Range( entry.PriorityModifierMin, entry.PriorityModifierMax );

				ActionRangeContext rangeContext			= new ActionRangeContext( ControllingUnit, entry.BattleAbility );
				// Predicted positions of all living units, built once per entry so every decision
				// context for this entry sees the same prediction.
				TargetList predictedUnitPositions		= entry.Action.CreatePredictedUnitPositions( rangeContext, unitManager );
				TargetList targetList					= entry.Action.CreateTargetList( rangeContext, hexGrid );
				foreach( TargetEntry target in targetList )
				{
					DecisionContext context				= CreateDecisionContext( target, entry, rangeContext, predictedUnitPositions, predictedEffects );
					if( entry.Action.EvaluateTarget( target, context ) == true )
					{
						ActionPriority	priority		= new ActionPriority();

						priority.Context				= context;
						priority.Priority				= entry.Action.GetActionPriority( context ) * priorityModifier;
						priority.Action					= entry.Action;

						possibleDecisions.Add( priority );
					}
				}
			}

			ActionPriority highestPriority				= null;
			foreach( ActionPriority priority in possibleDecisions )
			{
				// The strict comparison keeps the earliest candidate on a tie, first in entry
				// order and then in target order.
				if( highestPriority == null || priority.Priority > highestPriority.Priority )
				{
					highestPriority						= priority;
				}
			}

			Assert.Check( highestPriority != null, "Could not execute highest priority action. No suitable available action" );

			// Returns whatever the chosen action reports; each action shown here returns its
			// order's turn recharge time modifier.
			return highestPriority.Action.ExecuteAction( highestPriority.Context );
		}

		/// <summary>
		/// Computes the ability's raw effects at the target tile against the predicted unit
		/// positions, so considerations can score what the cast would hit; entries without an
		/// ability get a null effect.
		/// </summary>
		private DecisionContext		CreateDecisionContext( TargetEntry a_Target, ActionEntry a_ActionEntry, ActionRangeContext a_RangeContext, TargetList a_PredictedUnitPositions, AIPredictedEffects a_PredictedEffects )
		{
			BattleAbilityRawUnitEffects abilityEffect	= null;
			if( a_ActionEntry.BattleAbility != null )
			{
				abilityEffect							= a_ActionEntry.BattleAbility.CalculateRawUnitEffects( ControllingUnit, a_Target.TargetGridCoordinate, a_PredictedUnitPositions );
			}

			DecisionContext context						= new DecisionContext( ControllingUnit, a_Target, a_ActionEntry.BattleAbility, abilityEffect, a_ActionEntry.Action.GetActionRangeInTiles( a_RangeContext ), a_PredictedUnitPositions, a_PredictedEffects );

			return context;
		}
	}
}
