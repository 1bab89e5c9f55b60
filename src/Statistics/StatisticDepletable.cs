namespace DalreDex.Statistics
{
    /// <summary>
    /// Statistic with a current value that is spent and refilled below its modified maximum.
    /// </summary>
    public class StatisticDepletable : StatisticBase
    {
        #region Fields (1) 

        private float m_CurrentValue;

        #endregion Fields 

        #region Properties (1) 

        public float CurrentValue
        {
            get { return m_CurrentValue; }
            set { m_CurrentValue = value; }
        }

        #endregion Properties 

        #region Constructors (1) 

        public StatisticDepletable()
        {
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (1) 

        public void SetCurrentValue(float a_CurrentValue)
        {
            m_CurrentValue = a_CurrentValue;
        }

        // Protected Methods (1) 

        protected override void OnInitialize(float a_BaseValue)
        {
            base.OnInitialize(a_BaseValue);
            // A freshly initialized statistic starts full.
            m_CurrentValue = a_BaseValue;
        }

        protected override void OnModifiedBaseValueChanged(float a_OldValue, float a_NewValue)
        {
            base.OnModifiedBaseValueChanged(a_OldValue, a_NewValue);

            // Keeps the current value at the same fraction of the maximum. Example: 30 of 60
            // becomes 40 when the maximum rises to 80. If the old maximum is 0, the statistic is
            // treated as full.
            float percentage = a_OldValue != 0f ? m_CurrentValue/a_OldValue : 1f;
            m_CurrentValue = a_NewValue*percentage;
        }

        #endregion Methods 
    }
}
