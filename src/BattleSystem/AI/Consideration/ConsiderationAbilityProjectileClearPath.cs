/*
 * Multiplier-only check that a projectile fired from the source unit's world position would reach
 * the target's tile. The multiplier is 1 when the path is clear and 0 otherwise, and the base
 * priority is 0.
 */
using DalreDex.BattleSystem.Faction;
using UnityEngine;
using DalreDex.BattleSystem.Unit;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.AbilityProjectileClearPath )]
	public class ConsiderationAbilityProjectileClearPath : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return false; } }
		public override bool MultiplierOnly { get { return true; } }
		

		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			Vector3 start = a_Context.SourceUnit.transform.position;
			Vector3 destination = Core.MonoSingleton<BattleManager>.GetInstance().Grid.GetWorldPositionForGridPosition( a_Context.Target.TargetGridCoordinate );
			float result = HasClearPathToEnemyUnit( start, destination, a_Context ) ? 1.0f : 0.0f;

			return new ConsiderationResult ( 0.0f, result );
		}


		/// <summary>
		/// Casts a single physics ray from the start toward the destination, limited to the
		/// distance between them. The path counts as clear in three cases: nothing is hit, the
		/// first hit is a unit standing on the target coordinate, or the first hit is a unit
		/// hostile to the source. Any other collider, or a non-enemy unit elsewhere, blocks it.
		/// </summary>
		public static bool HasClearPathToEnemyUnit ( Vector3 a_Start, Vector3 a_Destination, DecisionContext a_Context )
		{
			bool hasClearPath = false;

			Vector3 start = a_Start;
			Vector3 destination = a_Destination;
			Vector3 offset = ( destination - start );
			float distance = offset.magnitude;
			
			// Dividing by the distance normalises the offset into the ray's direction.
			Ray ray = new Ray( start, offset * ( 1.0f / distance ) );
			RaycastHit hitInfo;

			// found it!
			if ( Physics.Raycast( ray, out hitInfo, distance ) )
			{
				BattleUnit hitUnit = hitInfo.collider.GetComponent<BattleUnit>();
				if ( hitUnit != null )
				{
					if ( hitUnit.GridPosition == a_Context.Target.TargetGridCoordinate )
					{
						hasClearPath = true;
					}
					else if ( hitUnit.Faction.GetRelationTo ( a_Context.SourceUnit.Faction.FactionID ) == EFactionRelation.Enemy )
					{
						hasClearPath = true;
					}
				}
			}
			// nothing here
			else
			{
				hasClearPath = true;
			}

			return hasClearPath;
		}
	}
}
