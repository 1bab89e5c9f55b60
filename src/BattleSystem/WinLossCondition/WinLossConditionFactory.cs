/*
 * Builds win/loss conditions from static data. The attribute-driven base factory is keyed by the
 * condition type read from each class's WinLossConditionAttribute. CreateFromStaticData constructs
 * the matching class, initializes it with the same data and returns it.
 */
using DalreDex.Core.Factory;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.WinLossCondition
{
    public class WinLossConditionFactory : AttributeTypeFactory<WinLossConditionFactory, WinLossConditionAttribute, EWinLossConditionType, WinLossConditionBase>
    {

        public WinLossConditionFactory()
        {

        }

        protected override EWinLossConditionType GetInputTypeFromAttribute(WinLossConditionAttribute a_Attribute)
        {
            return a_Attribute.ConditionType;
        }

        public static WinLossConditionBase CreateFromStaticData(BattleWinLossConditionData a_Data)
        {
            WinLossConditionBase winLossCondition = Construct(a_Data.ConditionType);

            winLossCondition.Initialize(a_Data);
            return winLossCondition;
        }
    }
}
