/*
 * Tags a condition class with the EConditionType that ConditionFactory registers it under; each
 * class allows at most one.
 */
using System;


namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	[AttributeUsage ( AttributeTargets.Class, AllowMultiple = false )]
	public class ConditionTypeAttribute : System.Attribute
	{
		public ConditionTypeAttribute ( EConditionType a_ConditionType )
		{
			ConditionType = a_ConditionType;
		}

		public EConditionType ConditionType { get; private set; }
	}
}
