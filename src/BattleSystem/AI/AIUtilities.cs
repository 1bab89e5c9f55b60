/*
 * Static helpers the AI actions use for movement and aiming. CreateAvoidancePathingHints marks the
 * tiles other living units stand on or will still pass through. The PredictPosition methods
 * estimate where a unit will be after a given time: one follows its facing in a straight line, the
 * other follows its current path. The intersection methods find where a projectile meets a target
 * moving in a straight line.
 */
using UnityEngine;

using DalreDex.Core;
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.AI
{
	public static class AIUtilities
	{
		public static TilePathingHints	CreateAvoidancePathingHints( BattleUnit a_SourceUnit )
		{
			TilePathingHints hints				= new TilePathingHints();

			BattleUnitManager unitManager		= MonoSingleton< BattleManager >.GetInstance().UnitManager;
			// Dead units are left out, and the source unit is skipped so its own path never blocks
			// it.
			foreach( BattleUnit unit in unitManager.GetUnits( ( obj ) => ( obj.Statistics.IsAlive() ) ) )
			{
				if( unit != a_SourceUnit )
				{
					if( unit.MovementComponent.GetCurrentPath() != null )
					{
						TilePathChain pathChain					= unit.MovementComponent.GetCurrentPath();
						TilePathPosition currentPathPosition	= unit.MovementComponent.GetCurrentPathPosition();

						for( int waypointIndex = 0; waypointIndex < pathChain.GetWaypointCount(); waypointIndex++ )
						{
							// Only the unwalked rest of a path is marked: earlier waypoints are
							// skipped, and so are the nodes before the current node in the current
							// waypoint.
							if( currentPathPosition.WaypointIndex > waypointIndex )
							{
								continue;
							}

							TilePathChain.TilePathChainEntry chainEntry	= pathChain.GetWaypointByIndex( waypointIndex );

							for( int pathIndex = 0; pathIndex < chainEntry.m_Path.GetPathLength(); pathIndex++ )
							{
								if( currentPathPosition.WaypointIndex == waypointIndex && currentPathPosition.PathNodeIndex > pathIndex )
								{
									continue;
								}

								TilePathNode pathNode			= chainEntry.m_Path.GetByIndex( pathIndex );
								// The first hint on a tile wins, whichever unit's loop reaches it
								// first.
								if( !hints.HasHint( pathNode.GridCoordinates ) )
								{
									hints.AddHint( pathNode.GridCoordinates, TilePathingHints.AIPathedPosition );
								}
							}
						}
					}
					else if( !hints.HasHint( unit.GridPosition ) )
					{
						hints.AddHint( unit.GridPosition, TilePathingHints.AIPositionOccupied );
					}
				}
			}

			return hints;
		}

		public static Vector3			PredictPosition( BattleUnit a_BattleUnit, float a_Time )
		{
			Vector3 currentPosition			= a_BattleUnit.transform.position;
			if( a_BattleUnit.MovementComponent.IsMoving() )
			{
				currentPosition				+= a_BattleUnit.transform.forward * ( a_BattleUnit.Statistics.GetMovementSpeed() * a_Time );
			}

			return currentPosition;
		}

		public static Vector3			PredictPositionUsingPath( BattleUnit a_BattleUnit, float a_Time )
		{
			Vector3 currentPosition					= a_BattleUnit.transform.position;
			if( a_BattleUnit.MovementComponent.IsMoving() )
			{
				TilePathPosition currentPathPosition= a_BattleUnit.MovementComponent.GetCurrentPathPosition();

				float currentProgress				= a_BattleUnit.MovementComponent.GetCurrentNodeProgress();
				// The whole part of the progress is the node count passed to Seek and the rest is
				// the fraction into that node: 0.4 done, speed 1.5 and time 2 give 3.4, so Seek
				// advances 3 nodes and the position lies 0.4 into that node.
				currentProgress						+= a_BattleUnit.Statistics.GetMovementSpeed() * a_Time;

				TilePathChain currentPath			= a_BattleUnit.MovementComponent.GetCurrentPath();

				TilePathPosition nextPathPosition	= currentPath.Seek( currentPathPosition, Mathf.FloorToInt( currentProgress ) );
				float nextNodeProgress				= currentProgress - Mathf.Floor( currentProgress );

				currentPosition						= currentPath.GetPosition( nextPathPosition, nextNodeProgress );
			}

			return currentPosition;
		}

		public static Vector3	CalculateIntersectionPoint( Vector3 a_TargetPosition, Vector3 a_TargetDirection, float a_TargetSpeed, Vector3 a_SourcePosition, float a_SourceSpeed )
		{
			float intersectionTime	= CalculateIntersectionTime( a_TargetPosition, a_TargetDirection, a_TargetSpeed, a_SourcePosition, a_SourceSpeed );
			Vector3 hitPosition		= a_TargetPosition;

			if( intersectionTime > 0.0f )
			{
				hitPosition			+= a_TargetDirection * ( a_TargetSpeed * intersectionTime );
			}

			return hitPosition;
		}

		public static float		CalculateIntersectionTime( Vector3 a_TargetPosition, Vector3 a_TargetDirection, float a_TargetSpeed, Vector3 a_SourcePosition, float a_SourceSpeed )
		{
			float intersectionTime	= -1.0f;

			Vector3 v				= a_TargetPosition - a_SourcePosition;
			Vector3 vt				= a_TargetDirection * a_TargetSpeed;
			// With a unit direction, solving |v + vt*t| = sourceSpeed*t gives a*t*t + b*t + c = 0.
			// Example: a target at x=10 moving +x at speed 1 and a source at the origin with speed
			// 2 give a=-3, b=20, c=100. The roots are -3.33 and 10, and 10 is chosen, with both
			// then at x=20.
			float a					= a_TargetSpeed * a_TargetSpeed - a_SourceSpeed * a_SourceSpeed;
			float b					= 2.0f * ( v.x * vt.x + v.y * vt.y + v.z * vt.z );

			float c					= v.sqrMagnitude;
			float p					= b * b - 4.0f * a * c;

			// A negative discriminant leaves the result at -1.
			if( p >= 0.0f )
			{
				// HitTime
				float ht1 = ( -b + Mathf.Sqrt( p ) ) / ( 2.0f * a );
				float ht2 = ( -b - Mathf.Sqrt( p ) ) / ( 2.0f * a );

				// The first root is taken only when it is smaller and positive; otherwise the
				// second root is returned even if it is negative, and CalculateIntersectionPoint
				// then leaves the target position unchanged.
				if( ht1 < ht2 && ht1 > 0.0f )
				{
					intersectionTime	= ht1;
				}
				else
				{
					intersectionTime	= ht2;
				}
			}

			return intersectionTime;
		}

	}
}
