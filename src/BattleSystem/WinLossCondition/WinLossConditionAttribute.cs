/*
 * Class-only attribute that tags a win/loss condition class with its condition type.
 * WinLossConditionFactory reads ConditionType to key the class in its lookup.
 */
using System;

namespace DalreDex.BattleSystem.WinLossCondition
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WinLossConditionAttribute : Attribute
    {
        public WinLossConditionAttribute(EWinLossConditionType a_ConditionType)
        {
            ConditionType = a_ConditionType;
        }

        public EWinLossConditionType ConditionType { get; private set; }
    }
}
