/*
 * Statistic starting at 1 that accepts only percentual modifiers, so its value is 1 plus their
 * sum, for example 1.25 with one 0.25 modifier.
 */
namespace DalreDex.Statistics
{
    public class StatisticUnitValue : StatisticBase
    {
        #region Constructors (1) 

        public StatisticUnitValue()
        {
            Initialize(1f);
        }

        #endregion Constructors 

        #region Methods (1) 

        // Protected Methods (1) 

        protected override bool CanAddModifier(StatisticModifierBase a_Modifier)
        {
            return (a_Modifier.ModifierType == EModifierType.Percentual);
        }

        #endregion Methods 
    }
}
