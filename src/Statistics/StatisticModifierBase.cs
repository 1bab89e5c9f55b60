/*
 * Describes one modifier: a value, a type that decides how the calculator applies it, and a group
 * that lets all modifiers of that group be removed together. The properties are set only in the
 * constructor.
 */
namespace DalreDex.Statistics
{
    public abstract class StatisticModifierBase
    {
        #region Properties (3) 

        public EModifierGroup ModifierGroup { get; private set; }

        public EModifierType ModifierType { get; private set; }

        public float ModifierValue { get; private set; }

        #endregion Properties 

        #region Constructors (1) 

        public StatisticModifierBase(float a_Value, EModifierType a_Type, EModifierGroup a_ModifierGroup)
        {
            ModifierType = a_Type;
            ModifierValue = a_Value;
            ModifierGroup = a_ModifierGroup;
        }

        #endregion Constructors 
    }
}
