/*
 * Moves the source unit toward the target's grid coordinate with a defend-move order. The path
 * uses avoidance hints and is limited to the unit's current movement points. The order replaces
 * the unit's whole queue, and the order's turn recharge modifier becomes the action's return
 * value. The range is a fixed 25 tiles.
 */
using System;
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.Orders;
using UnityEngine;


namespace DalreDex.BattleSystem.AI.Action 
{
	[ActionType ( EActionType.DefendMoveCloser )]
	public class ActionDefendMoveCloser : ActionBase
	{
		public override int GetActionRangeInTiles ( ActionRangeContext a_Context )
		{
			return 25;
		}
		

		public override float ExecuteAction ( DecisionContext a_Context )
		{
			TilePathChainWaypoints path = new TilePathChainWaypoints ( a_Context.SourceUnit.GridPosition, a_Context.Target.TargetGridCoordinate );
			path.PathingHints = AIUtilities.CreateAvoidancePathingHints ( a_Context.SourceUnit );

			TilePathChain pathChain = BattleManager.GetInstance().PathCalculator.GetPath ( path, a_Context.SourceUnit.Statistics.GetCurrentMovementPoints() );
			OrderDefendMove order = new OrderDefendMove ( pathChain );
			a_Context.SourceUnit.OrderManager.SendOrder ( order, BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue );

			return order.GetTurnRechargeTimeModifier();
		}
	}
}
