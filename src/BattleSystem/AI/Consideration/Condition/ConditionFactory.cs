/*
 * Builds conditions from EConditionType values keyed by each class's attribute; this subclass only
 * tells the generic factory which attribute property holds the key.
 */
using DalreDex.Core.Factory;


namespace DalreDex.BattleSystem.AI.Consideration.Condition
{
	public class ConditionFactory : AttributeTypeFactory<ConditionFactory, ConditionTypeAttribute, EConditionType, ConditionBase>
	{
		protected override EConditionType GetInputTypeFromAttribute ( ConditionTypeAttribute a_Attribute )
		{
			return a_Attribute.ConditionType;
		}
	}
}
