/*
 * Casts the unit's ability at a tile like ActionCastAbility, but without projectile aiming or area
 * spreading.
 */
using DalreDex.Core;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.Orders;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Action
{
	[ActionType( EActionType.CastBuffAbility )]
	public class ActionCastBuffAbility : ActionBase
	{
		public ActionCastBuffAbility() { }


		/// <summary>
		/// Every unit target is moved to where its path puts it when the cast ends, and dropped if
		/// that tile is beyond the floored ability range; units that are not moving keep their
		/// current position.
		/// </summary>
		public override bool PredictTarget( TargetEntry a_TargetEntry, ActionRangeContext a_Context, out TargetEntry a_Result )
		{
			return PredictTargetUsingPath( a_TargetEntry, a_Context.Ability.StaticData.CastTime, a_Context.SourceUnit.GridPosition, GetActionRangeInTiles( a_Context ), out a_Result );
		}

		public override float	ExecuteAction( DecisionContext a_Context )
		{
			Vector3 targetPosition		= MonoSingleton< BattleManager >.GetInstance().Grid.GetWorldPositionForGridPosition( a_Context.Target.TargetGridCoordinate );

			OrderCastAbility	orderCast	= new OrderCastAbility( a_Context.Ability, targetPosition );
			a_Context.SourceUnit.OrderManager.SendOrder( orderCast, BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue );

			return orderCast.GetTurnRechargeTimeModifier();
		}

		public override int	GetActionRangeInTiles( ActionRangeContext a_Context )
		{
			return Mathf.FloorToInt( a_Context.Ability.StaticData.Range );
		}
	}

}
