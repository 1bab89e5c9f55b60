using System.Collections.Generic;
using DalreDex.Statistics;


namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    //! Raw dymamic visual effect information without any deeper semantic understanding on what it actually is
    //! or what it does. This is created after the effect logic gets run on the server and does not have the ability
    //! to run any queries or checks to the actual battle units on what happens.
    public class RawAbilityEffect
    {
        //! Combination of a status effect and a float value (e.g. cured blindness by 30%)
        public class StatusEffectEntry
        {
            //! Type of the status effect
            public EStatusEffectType StatusEffect { get; set; }

            //! Chance of the status effect to be cured/inflicted
            public float Chance { get; set; }
        }

        private List<StatusEffectEntry> m_CuredStatusEffects;
        private List<StatusEffectEntry> m_InflictedStatusEffects;

        //! Constructor
        public RawAbilityEffect()
        {
            m_CuredStatusEffects = new List<StatusEffectEntry>(4);
            m_InflictedStatusEffects = new List<StatusEffectEntry>(4);
        }

        //! Amount of unit healed
        public float Heal { get; set; }

        //! Amount of damage taken
        public float Damage { get; set; }

        //! Add a cured status effect
        public void AddCuredStatusEffect(EStatusEffectType a_StatusEffect, float a_Chance)
        {
            StatusEffectEntry foundEffect = m_CuredStatusEffects.Find(obj => obj.StatusEffect == a_StatusEffect);
            if (foundEffect == null)
            {
                var newEffectEntry = new StatusEffectEntry();
                newEffectEntry.StatusEffect = a_StatusEffect;
                newEffectEntry.Chance = a_Chance;

                m_CuredStatusEffects.Add(newEffectEntry);
            }
            else
            {
                // Repeated chances for the same status add up and are capped at 1, for example 0.3
                // and 0.3 give 0.6, and 0.7 and 0.5 give 1.
                foundEffect.Chance = UnityEngine.Mathf.Min(1, foundEffect.Chance + a_Chance);
            }
        }

        //! Get a list of all cured status effect strings
        public IEnumerable<StatusEffectEntry> GetCuredStatusEffects()
        {
            // This returns the internal list itself, so changes made through it affect this entry.
            return m_CuredStatusEffects;
        }

        //! Add an inflicted status effect
        public void AddInflictedStatusEffect(EStatusEffectType a_StatusEffect, float a_Chance)
        {
            StatusEffectEntry foundEffect = m_InflictedStatusEffects.Find(obj => obj.StatusEffect == a_StatusEffect);
            if (foundEffect == null)
            {
                var newEffectEntry = new StatusEffectEntry();
                newEffectEntry.StatusEffect = a_StatusEffect;
                newEffectEntry.Chance = a_Chance;

                m_InflictedStatusEffects.Add(newEffectEntry);
            }
            else
            {
                // The same summing and capping at 1 applies to inflicted statuses.
                foundEffect.Chance = UnityEngine.Mathf.Min(1, foundEffect.Chance + a_Chance);
            }
        }

        //! Get a list of all inflicted status effect strings
        public IEnumerable<StatusEffectEntry> GetInflictedStatusEffects()
        {
            return m_InflictedStatusEffects;
        }

    }
}
