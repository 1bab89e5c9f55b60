/*
 * Scores how far the source unit must walk to reach the target's predicted position. The path is
 * computed with avoidance hints and no movement-point cap. Its total cost divided by the context's
 * maximum range, capped at 1, is passed through the curve. The multiplier is 1 within range and 0
 * beyond it; for example, cost 12 and range 10 give input 1 and multiplier 0.
 */
using DalreDex.BattleSystem.Pathing;
using DalreDex.StaticData;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.MoveDistance )]
	public class ConsiderationMoveDistance : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return true; } }
		public override bool MultiplierOnly { get { return false; } }
		
		
		protected override void Initialize ( AIConsiderationData a_Data )
		{
		}
		
		
		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			TilePathingHints pathingHints = AIUtilities.CreateAvoidancePathingHints ( a_Context.SourceUnit );
			TilePathChainWaypoints path = new TilePathChainWaypoints
			(
				a_Context.SourceUnit.GridPosition,
				a_Context.PredictedUnitPositions.Find ( delegate ( TargetEntry entry ) { return entry.TargetUnit == a_Context.Target.TargetUnit; } ).TargetGridCoordinate
			);
			path.PathingHints = pathingHints;
			
			TilePathChain pathChain = BattleManager.GetInstance().PathCalculator.GetPath ( path );

			float pathingCost = pathChain.TotalPathingCost;
			float result = ( pathingCost <= a_Context.MaxRangeInTiles ) ? 1.0f : 0.0f;
			
			float distanceUnit = Mathf.Min( 1.0f, ( pathingCost / a_Context.MaxRangeInTiles ) );
			
            return new ConsiderationResult ( ValueCurve.Evaluate( distanceUnit ), result );
        }
	}
}
