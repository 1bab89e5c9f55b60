/*
 * Holds one numeric statistic: a base value plus a collection of modifiers, from which a modified
 * value is computed by a calculator delegate. Every change to the base value or the modifiers
 * recomputes the modified value at once and passes the old and new values to a virtual hook that
 * subclasses can react to. Initialize instead resets everything without calling that hook.
 */
using DalreDex.Core;

namespace DalreDex.Statistics
{
    public abstract class StatisticBase
    {
        #region Fields (3) 

        private float m_BaseValue;
        private float m_ModifiedBaseValue;

        private StatisticModifierCollection m_ModifierCollection = new StatisticModifierCollection();

        /// <summary>
        /// Combines the base value with the modifiers; the normal calculator is the only one
        /// assigned in this class.
        /// </summary>
        private StatisticCalculatorFunction m_StatisticCalculator = StatisticCalculator.CalculateModifiedValueNormal;

        #endregion Fields 

        #region Properties (1) 

        public float ModifiedBaseValue
        {
            get { return m_ModifiedBaseValue; }
        }

        #endregion Properties 

        #region Constructors (1) 

        protected StatisticBase()
        {
        }

        #endregion Constructors 

        #region Methods (11) 

        // Public Methods (8) 

        public void AddModifier(StatisticModifierBase a_Modifier)
        {
            // Subclasses can refuse modifiers through CanAddModifier; a refused modifier is
            // reported through Assert.Fail and not stored.
            if (CanAddModifier(a_Modifier))
            {
                m_ModifierCollection.AddModifier(a_Modifier);
                RecalculateModifiedBaseValue();
            }
            else
            {
                Assert.Fail("Unable to add modifier. Modifier Type " + a_Modifier.ModifierType + " Group " +
                            a_Modifier.ModifierGroup + " Value " + a_Modifier.ModifierValue +
                            " Not allowed on Statistic type " + GetType());
            }
        }

        public float GetBaseValue()
        {
            return m_BaseValue;
        }

        /// <summary>
        /// Clears all modifiers and sets the modified value equal to the base directly, so the
        /// modified-value hook is not called; OnInitialize runs last.
        /// </summary>
        public void Initialize(float a_BaseValue)
        {
            m_BaseValue = a_BaseValue;
            m_ModifiedBaseValue = a_BaseValue;
            m_ModifierCollection.RemoveAllModifiers();
            OnInitialize(a_BaseValue);
        }

        public void RemoveAllModifiersInGroup(EModifierGroup a_ModifierGroup)
        {
            m_ModifierCollection.RemoveAllModifiersInGroup(a_ModifierGroup);
            RecalculateModifiedBaseValue();
        }

        public void RemoveModifier(StatisticModifierBase a_Modifier)
        {
            m_ModifierCollection.RemoveModifier(a_Modifier);
            RecalculateModifiedBaseValue();
        }

        public void SetBaseValue(float a_NewBaseValue)
        {
            m_BaseValue = a_NewBaseValue;
            RecalculateModifiedBaseValue();
        }

        // Private Methods (3) 

        private void RecalculateModifiedBaseValue()
        {
            float oldValue = m_ModifiedBaseValue;
            // The hook is called even when the recomputed value equals the old one.
            m_ModifiedBaseValue = m_StatisticCalculator(m_BaseValue, m_ModifierCollection);

            OnModifiedBaseValueChanged(oldValue, m_ModifiedBaseValue);
        }

        protected virtual bool CanAddModifier(StatisticModifierBase a_Modifier)
        {
            return true;
        }

        // Protected Methods (3) 

        protected virtual void OnInitialize(float a_BaseValue)
        {
        }

        protected virtual void OnModifiedBaseValueChanged(float a_OldValue, float a_NewValue)
        {
        }

        #endregion Methods 
    }
}
