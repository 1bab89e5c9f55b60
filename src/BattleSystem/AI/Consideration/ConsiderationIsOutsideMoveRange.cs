/*
 * Multiplier-only check that the target's hex distance exceeds the source unit's current movement
 * points. The multiplier is 1 when the target is out of reach and 0 when reachable; for example, 5
 * points and distance 5 gives 0.
 */
using DalreDex.BattleSystem.Grid;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType ( EConsiderationType.IsOutsideMoveRange )]
	public class ConsiderationIsOutsideMoveRange : ConsiderationBase
	{
		protected override bool RequiresCurve { get { return false; } }
		public override bool MultiplierOnly { get { return true; } }


		public override ConsiderationResult Evaluate ( DecisionContext a_Context )
		{
			float actionRange = a_Context.SourceUnit.Statistics.GetCurrentMovementPoints();
			float distance = HexGrid.GetHexDistance ( a_Context.SourceUnit.GridPosition, a_Context.Target.TargetGridCoordinate );

			return new ConsiderationResult ( 1.0f, ( actionRange < distance ) ? 1.0f : 0.0f );
		}
	}
}
