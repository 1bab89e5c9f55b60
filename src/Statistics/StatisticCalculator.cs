/*
 * Computes a modified statistic value from a base value and its modifiers.
 */
using DalreDex.Core;

namespace DalreDex.Statistics
{
    public static class StatisticCalculator
    {
        #region Methods (1) 

        // Public Methods (1) 

        public static float CalculateModifiedValueNormal(float a_BaseValue, StatisticModifierCollection a_ModifierCollection)
        {
            float absolute = 0f;
            float percentual = 1f;

            foreach (StatisticModifierBase modifier in a_ModifierCollection)
            {
                switch (modifier.ModifierType)
                {
                    case EModifierType.Absolute:
                        absolute += modifier.ModifierValue;
                        break;

                    case EModifierType.Percentual:
                        percentual += modifier.ModifierValue;
                        break;

                    default:
                        Assert.Fail("Unknown modifier type " + modifier.ModifierType);
                        break;
                }
            }

            // Absolute values are summed and added first, then the sum of percentual values is
            // added to 1 and multiplied in. Example: base 10, absolute +5, percentual 0.2 and 0.3
            // gives (10 + 5) * 1.5 = 22.5; with no modifiers the base is returned unchanged.
            return ((a_BaseValue + absolute) * percentual);
        }
        #endregion Methods 
    }
}
