/*
 * Condition that always passes, so its entry is evaluated every time.
 */
namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	[ConditionType ( EConditionType.None )]
	public class ConditionNone : ConditionBase
	{
		public override bool Evaluate ( DecisionContext a_Context )
		{
			return true;
		}
	}
}
