/*
 * Gate that decides whether a consideration entry is evaluated for a decision context.
 */
namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	public abstract class ConditionBase
	{
		public abstract bool Evaluate ( DecisionContext a_Context );
	}
}
