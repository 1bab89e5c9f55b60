/*
 * Returns the configured curve evaluated at the fixed input 1.0, so the score depends only on that
 * curve and never on the decision context.
 */
using UnityEngine;

namespace DalreDex.BattleSystem.AI.Consideration
{
	[ConsiderationType(EConsiderationType.Tweak)]
	public class ConsiderationTweak : ConsiderationBase
	{
		protected override bool RequiresCurve
		{
			get { return true; }
		}

		public override bool MultiplierOnly
		{
			get { return false; }
		}

		public override ConsiderationResult Evaluate( DecisionContext a_Context )
		{
			return new ConsiderationResult( ValueCurve.Evaluate( 1.0f ) , 1.0f );
		}
	}
}
