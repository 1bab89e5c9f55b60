/*
 * Casts the unit's ability at a tile. When a projectile ability targets a moving unit, the aim is
 * led: the unit is first advanced along its path by the cast time, then the point where the
 * projectile from the caster meets it is taken. Area abilities then spread each target to nearby
 * tiles within the ability's range.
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
	[ActionType( EActionType.CastAbility )]
	public class ActionCastAbility : ActionBase
	{
		public ActionCastAbility() { }


		public override bool PredictTarget( TargetEntry a_TargetEntry, ActionRangeContext a_Context, out TargetEntry a_Result )
		{
			bool result						= false;
			// Stationary targets, and every target of an ability without a projectile, are kept as
			// they are.
			if( a_TargetEntry.TargetUnit.MovementComponent.IsMoving() && a_Context.Ability.HasProjectile() )
			{
				result						= PredictTargetForProjectile( a_TargetEntry, a_Context, out a_Result );
			}
			else
			{
				result						= true;
				a_Result					= a_TargetEntry;
			}

			return result;
		}

		private bool	PredictTargetForProjectile( TargetEntry a_TargetEntry, ActionRangeContext a_Context, out TargetEntry a_ResultPosition )
		{
			a_ResultPosition							= null;

			TargetEntry predictedTargetEntry			= null;
			bool predictionResult						= PredictTargetUsingPath( a_TargetEntry, a_Context.Ability.StaticData.CastTime, a_Context.SourceUnit.GridPosition, GetActionRangeInTiles( a_Context ), out predictedTargetEntry );
			if( predictionResult == true )
			{
				HexGrid hexGrid							= MonoSingleton< BattleManager >.GetInstance().Grid;

				Vector3 targetPosition					= hexGrid.GetWorldPositionForGridPosition( predictedTargetEntry.TargetGridCoordinate );
				// Aims from the caster's current position, using the target's facing and speed
				// from its predicted tile onward.
				Vector3 predictedHitPosition			= AIUtilities.CalculateIntersectionPoint( targetPosition, a_TargetEntry.TargetUnit.transform.forward, a_TargetEntry.TargetUnit.Statistics.GetMovementSpeed(), a_Context.SourceUnit.transform.position, a_Context.Ability.StaticData.Projectile.Speed );
				AxialCoordinate targetCoordinate		= hexGrid.GetGridPositionForWorldPosition( predictedHitPosition );

				// A hit point that falls off the grid drops the target.
				if( hexGrid.HasTileAtGridPosition( targetCoordinate ) )
				{
					a_ResultPosition					= new TargetEntry( targetCoordinate, a_TargetEntry.TargetUnit );
				}
				else
				{
					predictionResult					= false;
				}
			}

			return predictionResult;
		}

		public override float	ExecuteAction( DecisionContext a_Context )
		{
			Vector3 targetPosition		= MonoSingleton< BattleManager >.GetInstance().Grid.GetWorldPositionForGridPosition( a_Context.Target.TargetGridCoordinate );

			OrderCastAbility	orderCast	= new OrderCastAbility( a_Context.Ability, targetPosition );
			a_Context.SourceUnit.OrderManager.SendOrder( orderCast, BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue );

			return orderCast.GetTurnRechargeTimeModifier();
		}

		protected override TargetList ExploreAdditionalTargets( TargetList a_TargetList, ActionRangeContext a_Context )
		{
			TargetList resultList				= a_TargetList;
			int areaOfEffect					= a_Context.Ability.GetBiggestAreaOfEffect();
			if( areaOfEffect > 0 )
			{
				HexGrid grid					= MonoSingleton< BattleManager >.GetInstance().Grid;

				resultList						= new TargetList();
				foreach( TargetEntry entry in a_TargetList )
				{
					// Every tile within the area-of-effect radius of a target becomes a target
					// tied to the same unit, kept only when it is within the ability's range of
					// the caster.
					HexTileEnumerator areaEnumerator= grid.GetTilesInArea( entry.TargetGridCoordinate, areaOfEffect );
					foreach( HexTile tile in areaEnumerator )
					{
						if( HexGrid.GetHexDistance( tile.GridPosition, a_Context.SourceUnit.GridPosition ) <= a_Context.Ability.StaticData.Range )
						{
							resultList.AddTarget( new TargetEntry( tile.GridPosition, entry.TargetUnit ) );
						}
					}
				}
			}

			return resultList;
		}

		public override int	GetActionRangeInTiles( ActionRangeContext a_Context )
		{
			// Range is floored here, so 3.7 gives 3 tiles, while ExploreAdditionalTargets compares
			// against the unfloored value.
			return Mathf.FloorToInt( a_Context.Ability.StaticData.Range );
		}
	}
}
