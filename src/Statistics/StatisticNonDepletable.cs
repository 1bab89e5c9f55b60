/*
 * Statistic with no current value, using only the base behavior.
 */
namespace DalreDex.Statistics
{
    public class StatisticNonDepletable : StatisticBase
    {
        #region Constructors (1) 

        public StatisticNonDepletable()
        {
        }

        #endregion Constructors 
    }
}
