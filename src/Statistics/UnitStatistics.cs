/*
 * Holds a unit's eight statistics, its active status effects and its experience, and exposes game
 * actions on them. Health, mana and movement points are depletable: each has a current value
 * between zero and a modified maximum, changed by Consume and Restore, which clamp the amounts;
 * the other statistics expose only their modified value. The Downed effect links health and
 * status: reaching zero health inflicts it, and while it is active ConsumeHealth and RestoreHealth
 * do nothing until Resurrect cures it. Experience drives the level, and Serialize reads or writes
 * the whole state in one fixed order.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Saving;
using DalreDex.StaticData;

namespace DalreDex.Statistics
{
    public class UnitStatistics
    {
        #region Delegates and Events (3) 

        // Delegates (3) 

        public delegate void LevelChangedDelegate(int a_NewLevel);

        public delegate void OnStatisticChanged(float a_Change);

        public delegate void OnStatusEffectChanged(EStatusEffectType a_Effect);

        // Events (3) 

        public event OnStatisticChanged OnHealthChanged = delegate { };

        /// <summary>
        /// Every event starts with an empty delegate, so it can be raised without a null check when
        /// nothing is subscribed.
        /// </summary>
        public event OnStatusEffectChanged OnStatusEffectInflicted = delegate { };

        public event OnStatusEffectChanged OnStatusEffectCured = delegate { };

        public event LevelChangedDelegate OnLevelChanged = delegate { };

        #endregion Delegates and Events 

        #region Fields (9) 

        private StatisticNonDepletable m_Agility = new StatisticNonDepletable();
        private StatisticNonDepletable m_Attack = new StatisticNonDepletable();
        private StatisticNonDepletable m_Defense = new StatisticNonDepletable();
        private StatisticDepletable m_Health = new StatisticDepletable();
        private StatisticDepletable m_Mana = new StatisticDepletable();
        private StatisticDepletable m_MovementPoints = new StatisticDepletable();
        private StatisticNonDepletable m_MovementSpeed = new StatisticNonDepletable();
        private StatisticNonDepletable m_TurnRechargeTime = new StatisticNonDepletable();
        /// <summary>
        /// Active effects, each at most once, as InflictStatusEffect asserts.
        /// </summary>
        private List<EStatusEffectType> m_StatusEffectList = new List<EStatusEffectType>();

        #endregion Fields 

        #region Properties (2) 

        public int CurrentLevel { get; private set; }

        /// <summary>
        /// The level is derived from this value: every 100 XP is one level.
        /// </summary>
        public uint CurrentXP { get; private set; }

        #endregion Properties 

        #region Methods (50) 

        // Public Methods (26) 

        public void ApplyModifier(StatisticID a_Statistic, StatisticModifierBase a_Modifier)
        {
            GetStatisticByStatisticID(a_Statistic).AddModifier(a_Modifier);
        }

        /// <summary>
        /// The callback is subscribed only for this award, so it hears a level change caused by
        /// this XP and no later ones; the other subscribers are notified as well.
        /// </summary>
        public void AwardXP(uint a_XP, LevelChangedDelegate a_OnLevelUp)
        {
            OnLevelChanged += a_OnLevelUp;
            SetCurrentXP(CurrentXP + a_XP);
            OnLevelChanged -= a_OnLevelUp;
        }

        public int ConsumeMovementPoints(int a_Amount)
        {
            // The consumed float is cut to an int toward zero.
            return (int)Consume(m_MovementPoints, a_Amount);
        }

        public float ConsumeMana(float a_Amount)
        {
            return Consume(m_Mana, a_Amount);
        }

        /// <summary>
        /// Returns the amount actually removed and raises OnHealthChanged with its negative.
        /// Example: 30 health and 50 damage consume 30, raise -30 and, with health now 0, inflict
        /// Downed. A Downed unit takes no damage and raises no event, returning 0.
        /// </summary>
        public float ConsumeHealth(float a_Amount)
        {
            float consumed = 0f;
            if (!HasStatusEffect(EStatusEffectType.Downed))
            {
                consumed = Consume(m_Health, a_Amount);
                OnHealthChanged(-consumed);

                if (GetCurrentHealth() <= 0f)
                {
                    InflictStatusEffect(EStatusEffectType.Downed);
                }
            }

            return consumed;
        }

        public void CureStatusEffect(EStatusEffectType a_EffectType)
        {
            Assert.Check(m_StatusEffectList.Contains(a_EffectType),
                         "Unable to cure status effect. Status effect not active");
            m_StatusEffectList.Remove(a_EffectType);
            OnStatusEffectCured(a_EffectType);
        }

        /// <summary>
        /// These getters return modified values; for depletable statistics the current value is
        /// separate, as GetCurrentHealth and GetMaxHealth show.
        /// </summary>
        public float GetAgility()
        {
            return m_Agility.ModifiedBaseValue;
        }

        public float GetAttack()
        {
            return m_Attack.ModifiedBaseValue;
        }

        public int GetCurrentMovementPoints()
        {
            return (int)m_MovementPoints.CurrentValue;
        }

        public float GetDefense()
        {
            return m_Defense.ModifiedBaseValue;
        }

        public float GetCurrentHealth()
        {
            return m_Health.CurrentValue;
        }

        public float GetCurrentMana()
        {
            return m_Mana.CurrentValue;
        }

        public int GetMaxMovementPoints()
        {
            return (int)m_MovementPoints.ModifiedBaseValue;
        }

        public float GetMaxHealth()
        {
            return m_Health.ModifiedBaseValue;
        }

        public float GetMaxMana()
        {
            return m_Mana.ModifiedBaseValue;
        }

        public float GetMovementSpeed()
        {
            return m_MovementSpeed.ModifiedBaseValue;
        }

        public float GetTurnRechargeTime()
        {
            return m_TurnRechargeTime.ModifiedBaseValue;
        }

        /// <summary>
        /// Matches the rule in UpdateLevel: level 3 needs 300 XP.
        /// </summary>
        public uint GetXPRequiredForLevel(int a_Level)
        {
            return (uint)(a_Level*100);
        }

        /// <summary>
        /// Setting XP always recomputes the level, which can raise OnLevelChanged.
        /// </summary>
        public void SetCurrentXP(uint a_NewXPValue)
        {
            CurrentXP = a_NewXPValue;
            UpdateLevel();
        }

        /// <summary>
        /// Initialize clears each statistic's modifiers and fills the depletable ones to their new
        /// maximum.
        /// </summary>
        public void InitializeFromStaticData(UnitStatsData a_StatisticsData)
        {
            m_Health.Initialize(a_StatisticsData.Health);
            m_Mana.Initialize(a_StatisticsData.Mana);
            m_Attack.Initialize(a_StatisticsData.Attack);
            m_Defense.Initialize(a_StatisticsData.Defense);
            m_Agility.Initialize(a_StatisticsData.Agility);
            m_MovementPoints.Initialize(a_StatisticsData.MovementPoints);
            m_MovementSpeed.Initialize(a_StatisticsData.MovementSpeed);
            m_TurnRechargeTime.Initialize(a_StatisticsData.TurnRechargeTime);
        }

        /// <summary>
        /// Raises OnStatusEffectInflicted after the effect is in the list, so handlers already see
        /// it through HasStatusEffect.
        /// </summary>
        public void InflictStatusEffect(EStatusEffectType a_EffectType)
        {
            Assert.Check(!HasStatusEffect(a_EffectType), "Unable to inflict status effect. Status effect already active");
            m_StatusEffectList.Add(a_EffectType);
            OnStatusEffectInflicted(a_EffectType);
        }

        /// <summary>
        /// a_HealthPercentage is a fraction of maximum health: 0.5 with a maximum of 60 sets health
        /// to 30. Asserts the unit is Downed before curing it.
        /// </summary>
        public void Resurrect(float a_HealthPercentage)
        {
            Assert.Check(HasStatusEffect(EStatusEffectType.Downed), "Trying to resurrect a unit that is not dead");
            CureStatusEffect(EStatusEffectType.Downed);
            m_Health.SetCurrentValue(GetMaxHealth()*a_HealthPercentage);
        }

        /// <summary>
        /// The same code runs for reading and writing: each helper sends the current value through
        /// the serializer and stores what comes back, so the field order here is the stream layout
        /// and must be the same for saving and loading.
        /// </summary>
        public void Serialize(SavableObjectSerializer a_Serializer)
        {
            SerializeStatistic(m_Health, a_Serializer);
            SerializeStatistic(m_Mana, a_Serializer);
            SerializeStatistic(m_Attack, a_Serializer);
            SerializeStatistic(m_Defense, a_Serializer);
            SerializeStatistic(m_Agility, a_Serializer);
            SerializeStatistic(m_MovementPoints, a_Serializer);
            SerializeStatistic(m_MovementSpeed, a_Serializer);
            SerializeStatistic(m_TurnRechargeTime, a_Serializer);

            // The count is written, or on reading replaced by the stored count, before the effects
            // it counts.
            int statusEffectCount = m_StatusEffectList.Count;
            a_Serializer.Serialize(ref statusEffectCount);
            for (int i = 0; i < statusEffectCount; i++)
            {
                object effect = EStatusEffectType.Burn;
                if (a_Serializer.SerializationState == ESerializerState.Write)
                {
                    effect = m_StatusEffectList[i];
                }
                a_Serializer.SerializeEnum(typeof (EStatusEffectType), ref effect);

                // On read, each effect is appended without raising OnStatusEffectInflicted.
                if (a_Serializer.SerializationState == ESerializerState.Read)
                {
                    m_StatusEffectList.Add((EStatusEffectType) (int) effect);
                }
            }

            uint xp = CurrentXP;
            a_Serializer.Serialize(ref xp);
            // Going through SetCurrentXP recomputes the level, so loading 350 XP into a unit at
            // level 0 raises OnLevelChanged with 3; writing leaves XP and level as they were.
            SetCurrentXP(xp);
        }

        /// <summary>
        /// Like ConsumeHealth, does nothing for a Downed unit; otherwise raises OnHealthChanged
        /// with the positive amount restored.
        /// </summary>
        public float RestoreHealth(float a_Amount)
        {
            float restored = 0f;
            if (!HasStatusEffect(EStatusEffectType.Downed))
            {
                restored = Restore(m_Health, a_Amount);
                OnHealthChanged(restored);
            }

            return restored;
        }

        public float RestoreMana(float a_Amount)
        {
            return Restore(m_Mana, a_Amount);
        }

        public int RestoreMovementPoints(int a_Amount)
        {
            return (int)Restore(m_MovementPoints, a_Amount);
        }

        public ICollection<EStatusEffectType> GetActiveStatusEffects()
        {
            // Returns the internal list itself, not a copy.
            return m_StatusEffectList;
        }

        // Private Methods (24) 

        private StatisticBase GetStatisticByStatisticID(StatisticID a_Statistic)
        {
            // Maps an ID to its field; an ID without a case reaches Assert.Fail and leaves the
            // result null.
            StatisticBase statistic = null;

            switch (a_Statistic)
            {
                case StatisticID.Health:
                    statistic = m_Health;
                    break;
                case StatisticID.Mana:
                    statistic = m_Mana;
                    break;
                case StatisticID.Attack:
                    statistic = m_Attack;
                    break;
                case StatisticID.Defense:
                    statistic = m_Defense;
                    break;
                case StatisticID.MovementPoints:
                    statistic = m_MovementPoints;
                    break;
                case StatisticID.Agility:
                    statistic = m_Agility;
                    break;
                case StatisticID.MovementSpeed:
                    statistic = m_MovementSpeed;
                    break;
                default:
                    Assert.Fail("Unknown statistic ID " + a_Statistic);
                    break;
            }

            return statistic;
        }

        public bool HasStatusEffect(EStatusEffectType a_EffectType)
        {
            return m_StatusEffectList.Contains(a_EffectType);
        }

        public void RemoveModifier(StatisticID a_Statistic, StatisticModifierBase a_Modifier)
        {
            GetStatisticByStatisticID(a_Statistic).RemoveModifier(a_Modifier);
        }

        /// <summary>
        /// The base value is set before the current value because SetBaseValue rescales the current
        /// value to keep its fraction of the maximum; setting the current value afterwards restores
        /// the exact stored amount.
        /// </summary>
        private void SerializeStatistic(StatisticDepletable a_Statistic, SavableObjectSerializer a_Serializer)
        {
            float baseValue = a_Statistic.GetBaseValue();
            float currentValue = a_Statistic.CurrentValue;

            a_Serializer.Serialize(ref baseValue);
            a_Serializer.Serialize(ref currentValue);

            a_Statistic.SetBaseValue(baseValue);
            a_Statistic.SetCurrentValue(currentValue);
        }

        private void SerializeStatistic(StatisticNonDepletable a_Statistic, SavableObjectSerializer a_Serializer)
        {
            float baseValue = a_Statistic.GetBaseValue();

            a_Serializer.Serialize(ref baseValue);

            a_Statistic.SetBaseValue(baseValue);
        }

        private float Consume(StatisticDepletable a_Stat, float a_Amount)
        {
            Assert.Check(a_Amount >= 0, "Unable to consume an amount that is negative");

            // Clamps to what is left: with 5 remaining, consuming 8 removes 5 and returns 5.
            float consumed = Math.Min(a_Stat.CurrentValue, a_Amount);
            a_Stat.CurrentValue -= consumed;
            Assert.Check(a_Stat.CurrentValue >= 0f, "Depletable statistic value is below zero.");

            return consumed;
        }

        private float Restore(StatisticDepletable a_Stat, float a_Amount)
        {
            Assert.Check(a_Amount >= 0f, "Unable to restore a negative amount to statistic");

            // Clamps to the room below the maximum: with a maximum of 60 and 50 current, restoring
            // 20 adds 10 and returns 10.
            float restored = Math.Min(a_Stat.ModifiedBaseValue - a_Stat.CurrentValue, a_Amount);
            a_Stat.CurrentValue += restored;
            Assert.Check(a_Stat.CurrentValue <= a_Stat.ModifiedBaseValue,
                         "Depletable statistic value is over the modified base value");

            return restored;
        }

        private void UpdateLevel()
        {
            // Integer division, so 250 XP gives level 2; the event fires only when the level
            // actually changes.
            int newLevel = (int)(CurrentXP / 100);
            if (CurrentLevel != newLevel)
            {
                CurrentLevel = newLevel;
                OnLevelChanged(newLevel);
            }
        }

        #endregion Methods 
    }
}
