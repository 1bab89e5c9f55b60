/*
 * Modifier whose value is a fraction added to 1 and multiplied in, so 0.25 raises a value by a
 * quarter.
 */
namespace DalreDex.Statistics
{
    public class StatisticModifierPercentual : StatisticModifierBase
    {
        #region Constructors (1) 

        public StatisticModifierPercentual(float a_ModifierValue, EModifierGroup a_ModifierGroup)
            : base(a_ModifierValue, EModifierType.Percentual, a_ModifierGroup)
        {
        }

        #endregion Constructors 
    }
}
