/*
 * Multiplier-only penalty against a target that is running an attack-move order with attack
 * allowances left. The target's melee damage against the source, as a fraction of the source's
 * current health capped at 1, is curved and subtracted from 1. In every other case the multiplier
 * is 1. Example: 30 damage against 60 health gives 1 − curve(0.5).
 */
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.OrderHandler;
using UnityEngine;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.SelfPreservation )]
	public class ConsiderationSelfPreservation : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return true; } }


		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			float result = 1.0f;

			BattleUnitOrderManager orderManager = a_Context.Target.TargetUnit.OrderManager;
			if ( orderManager.HasActiveOrder() && orderManager.GetCurrentOrder().OrderHandlerType == EOrderHandlerType.AttackMove )
			{
				OrderHandlerAttackMove targetOrder = (OrderHandlerAttackMove)orderManager.GetCurrentOrder();
				if ( targetOrder.GetAttackAllowances() > 0 )
				{
					float incomingDamage = BattleDamageCalculator.CalculateMeleeDamage ( a_Context.Target.TargetUnit, a_Context.SourceUnit );
					float healthUnit = incomingDamage / a_Context.SourceUnit.Statistics.GetCurrentHealth();
					result = 1.0f - ValueCurve.Evaluate ( Mathf.Min( healthUnit, 1.0f ) );
				}
			}
			
			return new ConsiderationResult ( 0.0f, result );
		}
	}
}
