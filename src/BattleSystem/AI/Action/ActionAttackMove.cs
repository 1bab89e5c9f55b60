/*
 * Moves the unit toward a target tile with an attack-move order. It reaches as far as the unit's
 * current movement points in tiles and steers around tiles other units hold or will pass through.
 */
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.Orders;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Action
{
	[ActionType( EActionType.AttackMove )]
	public class ActionAttackMove : ActionBase
	{
		public ActionAttackMove() { }

		public override int GetActionRangeInTiles(ActionRangeContext a_Context)
		{
			return a_Context.SourceUnit.Statistics.GetCurrentMovementPoints();
		}

		public override float	ExecuteAction( DecisionContext a_Context )
		{
			TilePathChainWaypoints wayPoints	= new TilePathChainWaypoints( a_Context.SourceUnit.GridPosition, a_Context.Target.TargetGridCoordinate );
			wayPoints.PathingHints				= AIUtilities.CreateAvoidancePathingHints( a_Context.SourceUnit );

			OrderAttackMove orderAttackMove		= new OrderAttackMove( wayPoints );
			// Replaces all queued orders; the returned modifier comes from the order.
			a_Context.SourceUnit.OrderManager.SendOrder( orderAttackMove, BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue );

			return orderAttackMove.GetTurnRechargeTimeModifier();
		}
	}

}
