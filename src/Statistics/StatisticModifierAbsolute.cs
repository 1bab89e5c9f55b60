/*
 * Modifier whose value is added to the base before percentual modifiers are applied, as
 * StatisticCalculator does it.
 */
namespace DalreDex.Statistics
{
    public class StatisticModifierAbsolute : StatisticModifierBase
    {
        #region Constructors (1) 

        public StatisticModifierAbsolute(float a_ModifierValue, EModifierGroup a_ModifierGroup)
            : base(a_ModifierValue, EModifierType.Absolute, a_ModifierGroup)
        {
        }

        #endregion Constructors 
    }
}
