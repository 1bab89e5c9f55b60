/*
 * Idles the unit by sending a defend-move order whose path starts and ends on the unit's own tile.
 * The order replaces the queue and its turn recharge modifier is returned. The range is 0 tiles
 * because the action never leaves the tile.
 */
using System;
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.Orders;
using UnityEngine;


namespace DalreDex.BattleSystem.AI.Action
{
	[ActionType ( EActionType.Idle )]
	public class ActionIdle : ActionBase
	{
		public override int GetActionRangeInTiles ( ActionRangeContext a_Context )
		{
			return 0;
		}
		

		public override float ExecuteAction ( DecisionContext a_Context )
		{
			TilePathChainWaypoints path = new TilePathChainWaypoints ( a_Context.SourceUnit.GridPosition, a_Context.SourceUnit.GridPosition );

			TilePathChain pathChain = BattleManager.GetInstance().PathCalculator.GetPath ( path, a_Context.SourceUnit.Statistics.GetCurrentMovementPoints() );
			OrderDefendMove order = new OrderDefendMove ( pathChain );
			a_Context.SourceUnit.OrderManager.SendOrder ( order, BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue );

			return order.GetTurnRechargeTimeModifier();
		}
	}
}
