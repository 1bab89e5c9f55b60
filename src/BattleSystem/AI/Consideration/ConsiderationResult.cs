/*
 * Pairs a base priority, which is averaged by strength across entries, with a multiplier that is
 * multiplied across them. The constructor asserts the multiplier lies within 0–2 inclusive.
 */
using DalreDex.BattleSystem.AI;
using DalreDex.Core;


namespace DalreDex.BattleSystem.AI.Consideration
{
	public class ConsiderationResult
	{
		public ConsiderationResult ( float a_BasePriority, float a_PriorityMultiplier )
		{
			Assert.Check( a_PriorityMultiplier >= 0.0f && a_PriorityMultiplier <= 2.0f, "Value multiplier must be between 0.0 and 2.0. Value: " + a_PriorityMultiplier );
			
			BasePriority = a_BasePriority;
			PriorityMultiplier = a_PriorityMultiplier;
		}
		
		public float BasePriority { get; set; }
		public float PriorityMultiplier { get; set; }
	}
}
