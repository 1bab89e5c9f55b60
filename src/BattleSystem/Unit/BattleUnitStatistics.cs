/*
 * Bridges one battle unit to its UnitStatistics data: it forwards stat queries and modifiers,
 * applies damage and healing, and drives the timed status effects Burn, Frost and Stun.
 * InitializeStatsData must run once to bind the data and hook its health and status-effect events.
 * Inflicting or curing an effect then arrives through those events and starts or clears the
 * matching timer or simulation-time modifier. The battle loop advances the timers through
 * UpdateSimulation and UpdateSimulationNonScaledTime. Every change is announced on the
 * BattleManager's message signaller.
 */
using System.Collections.Generic;

using UnityEngine;

using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Messages;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.Statistics;

namespace DalreDex.BattleSystem.Unit
{
    public class BattleUnitStatistics : BattleUnitComponentBase
    {
        /// <summary>
        /// Bound once by InitializeStatsData; nearly every query and mutation below goes through
        /// it.
        /// </summary>
        private UnitStatistics m_Stats;
        /// <summary>
        /// Collects percentual modifiers on incoming damage; read only through GetDamageReduction,
        /// which caps its value at 1.
        /// </summary>
        private StatisticUnitValue m_IncomingDamageModifier = new StatisticUnitValue();

        /// <summary>
        /// Starts at 1.0 in Initialize; the Frost and Stun modifiers are added and removed here,
        /// and GetTimeMultiplierValue exposes the result.
        /// </summary>
        private StatisticNonDepletable m_SimulationTimeMultiplier = new StatisticNonDepletable();

        /// <summary>
        /// Non-null exactly while Burn is active: created on inflict, nulled on cure, and
        /// UpdateSimulation uses it as the Burn-active flag.
        /// </summary>
        private TickedTimer m_BurnTimer;
        /// <summary>
        /// The cure timers are created once in Initialize and Reset on each infliction, so
        /// inflicting an effect again restarts its full duration.
        /// </summary>
        private DelayedAction m_BurnCureTimer;

        private DelayedAction m_FrostCureTimer;
        private StatisticModifierPercentual m_FrostSimulationTimeModifier;

        private DelayedAction m_StunCureTimer;
        private StatisticModifierPercentual m_StunSimulationTimeModifier;

        private Core.Signal.SignalLink m_OrderCompletedLink = new Core.Signal.SignalLink();

        /* status effect specific */

        public override void Initialize()
        {
            base.Initialize();

            // Poison damage is applied per finished order, so this link is what makes Poison tick.
            BattleUnitComponent.UnitMessageSignaller.Link<BattleOrderFinishedMessage>(ref m_OrderCompletedLink, OnBattleOrderFinished);

            m_SimulationTimeMultiplier.SetBaseValue(1.0f);
            StatusEffectData effectData = Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(EStatusEffectType.Frost);
            m_FrostCureTimer = new DelayedAction(OnFrostStatusEffectFinished, effectData.DurationInSeconds);
            // The Frost slowdown strength comes from the effect data's EffectAmount, read once at
            // initialization.
            m_FrostSimulationTimeModifier = new StatisticModifierPercentual(effectData.EffectAmount, EModifierGroup.Battle);

            m_StunCureTimer = new DelayedAction(OnStunStatusEffectFinished, Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(EStatusEffectType.Stun).DurationInSeconds);
            // A -1.0 percentual modifier meant to remove the whole multiplier;
            // GetTimeMultiplierValue clamps the result at 0 so stacked modifiers never yield a
            // negative rate.
            m_StunSimulationTimeModifier = new StatisticModifierPercentual(-1.0f, EModifierGroup.Battle);

            m_BurnCureTimer = new DelayedAction(OnBurnStatusEffectFinished, Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(EStatusEffectType.Burn).DurationInSeconds);
        }

        public float CurrentTurnDelay { get; private set; }
        public float CurrentTurnDelayStart { get; private set; }

        public override void UpdateTurnTime(float a_DeltaTime)
        {
            // The delay only counts down while the unit is alive, idle (no active order) and still
            // waiting; the last step can take it slightly below zero.
            if (IsAlive() && !BattleUnitComponent.OrderManager.HasActiveOrder() && CurrentTurnDelay > 0)
            {
                CurrentTurnDelay -= a_DeltaTime;
            }
        }

        public override void UpdateSimulation(float a_DeltaTime)
        {
            // The burn cure timer shares this guard, so Burn's duration only advances while Burn
            // is active.
            if (m_BurnTimer != null)
            {
                m_BurnTimer.Update(a_DeltaTime);
                m_BurnCureTimer.Update(a_DeltaTime);
            }
        }
	
	    /// <summary>
	    /// Frost and Stun change the simulation time multiplier, so their cure timers are advanced
	    /// here with unscaled time rather than in UpdateSimulation.
	    /// </summary>
	    public void UpdateSimulationNonScaledTime(float a_DeltaTime)
        {
            m_FrostCureTimer.Update(a_DeltaTime);
            m_StunCureTimer.Update(a_DeltaTime);
        }

        public override void OnUnitDestroyed()
        {
            base.OnUnitDestroyed();

            // Unhooks the three handlers added in InitializeStatsData.
            m_Stats.OnHealthChanged -= OnHealthChangedCallback;
            m_Stats.OnStatusEffectInflicted -= OnStatusEffectInflicted;
            m_Stats.OnStatusEffectCured -= OnStatusEffectCured;
        }

        public void InitializeStatsData(UnitStatistics a_Stats)
        {
            Assert.Check(a_Stats != null, "Stats data cannot be null");
            // Binding is one-shot; a second call with any stats trips this check.
            Assert.Check(m_Stats == null, "Member stats data must be null");

            m_Stats = a_Stats;
            m_Stats.OnHealthChanged += OnHealthChangedCallback;
            m_Stats.OnStatusEffectInflicted += OnStatusEffectInflicted;
            m_Stats.OnStatusEffectCured += OnStatusEffectCured;
        }

        public void DealMeleeDamage(BattleUnit a_From)
        {
            float damage = BattleDamageCalculator.CalculateMeleeDamage(a_From, BattleUnitComponent);

	        // Both damage paths compute the final amount first, so DealDamage receives damage
	        // after the calculator has applied its rules.
	        DealDamage(a_From, damage);
        }

        public void DealSpellDamage(BattleUnit a_From, float a_Amount)
        {
            float damage = BattleDamageCalculator.CalculateSpellDamage(a_From, BattleUnitComponent, a_Amount);

	        DealDamage(a_From, damage);
        }

        private void DealDamage(BattleUnit a_From, float a_ActualDamage)
        {
            // A downed unit takes no damage and produces no damage message.
            if(IsAlive())
            {
                m_Stats.ConsumeHealth(a_ActualDamage);

                MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Signal<BattleUnitDamagedMessage>(new BattleUnitDamagedMessage(a_From, BattleUnitComponent, a_ActualDamage));
            }
        }

        public void Heal(BattleUnit a_From, float a_Amount)
        {
            if(IsAlive())
            {
		        m_Stats.RestoreHealth(a_Amount);

                // The message carries the requested amount, not the health actually restored by
                // RestoreHealth.
                MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Signal<BattleUnitHealedMessage>(new BattleUnitHealedMessage(a_From, BattleUnitComponent, a_Amount));
            }
        }

        void OnHealthChangedCallback(float a_Change)
        {
            // A negative change is damage and is shown as a positive number; zero and positive
            // changes spawn healing text.
            if(a_Change < 0.0f)
            {
                MonoSingleton<BattleManager>.GetInstance().DamageTextManager.SpawnDamageText(transform.position, -a_Change);
            }
            else
            {
                MonoSingleton<BattleManager>.GetInstance().DamageTextManager.SpawnHealingText(transform.position, a_Change);
            }
        }

        public float GetMaxHealth() { return m_Stats.GetMaxHealth(); }
        public float GetCurrentHealth() { return m_Stats.GetCurrentHealth(); }

        // mana

        public float GetMaxMana() { return m_Stats.GetMaxMana(); }
        public float GetCurrentMana() { return m_Stats.GetCurrentMana(); }
        public float RestoreMana( float a_Amount) { return m_Stats.RestoreMana(a_Amount); }
        public float ConsumeMana( float a_Amount) { return m_Stats.ConsumeMana(a_Amount); }


        // attack and defense

        public float GetAttack() { return m_Stats.GetAttack(); }
        public float GetDefense() { return m_Stats.GetDefense(); }
        public void ApplyDefenseModifier(StatisticModifierBase a_Modifier) { m_Stats.ApplyModifier(StatisticID.Defense, a_Modifier); }
        public void RemoveDefenseModifier(StatisticModifierBase a_Modifier) { m_Stats.RemoveModifier(StatisticID.Defense, a_Modifier); }


        // movement

        public float GetAgility() { return m_Stats.GetAgility(); }
        public int GetCurrentMovementPoints() { return m_Stats.GetCurrentMovementPoints(); }
        /// <summary>
        /// Restores exactly the missing points, e.g. max 5 and current 2 restores 3, leaving the
        /// unit at max.
        /// </summary>
        public void RestoreAllMovementPoints() { m_Stats.RestoreMovementPoints(m_Stats.GetMaxMovementPoints() - m_Stats.GetCurrentMovementPoints()); }
        public float GetMovementSpeed() { return m_Stats.GetMovementSpeed(); }
        public void ApplyMovementSpeedMultiplier(StatisticModifierBase a_Modifier) { m_Stats.ApplyModifier(StatisticID.MovementSpeed, a_Modifier); }
        public void RemoveMovementSpeedMultiplier(StatisticModifierBase a_Modifier) { m_Stats.RemoveModifier(StatisticID.MovementSpeed, a_Modifier); }


        // turn recharge

        public float GetTurnRechargeTime() { return m_Stats.GetTurnRechargeTime(); }

        public void SetCurrentTurnDelay( float a_TurnRechargeTimeModifier)
        {
            // The delay scales the unit's recharge time, e.g. recharge 4 with modifier 0.5 gives 2
            // seconds; modifier 0 gives an immediate turn.
            CurrentTurnDelay = GetTurnRechargeTime() * a_TurnRechargeTimeModifier;
            CurrentTurnDelayStart = CurrentTurnDelay;
        }

        public void SetCurrentTurnDelay(float a_TurnRechargeTimeModifier, float a_AbsoluteAddedTime)
        {
            SetCurrentTurnDelay(a_TurnRechargeTimeModifier);
            // The absolute time is added after scaling, and the start is reset so the percentage
            // runs from 1 down, e.g. 2 + 1 = 3, and after 1.5 seconds the percentage is 0.5.
            CurrentTurnDelay += a_AbsoluteAddedTime;
            CurrentTurnDelayStart = CurrentTurnDelay;
        }

        public float GetCurrentTurnDelayPercentage() 
        {
            // Ratio of remaining to starting delay, clamped to 0..1 because the countdown can
            // overshoot below zero.
            return Mathf.Clamp01(CurrentTurnDelay / CurrentTurnDelayStart);
        }

        public float GetDamageReduction()
        {
            return Mathf.Min(1.0f, m_IncomingDamageModifier.ModifiedBaseValue);
        }    

        public void ApplyIncomingDamageModifier(StatisticModifierPercentual a_Modifier)
        {
            m_IncomingDamageModifier.AddModifier(a_Modifier);
        }

        public void RemoveIncomingDamageModifier(StatisticModifierPercentual a_Modifier)
        {
            m_IncomingDamageModifier.RemoveModifier(a_Modifier);
        }

        /// <summary>
        /// Constant: attack speed is not modified by any stat here.
        /// </summary>
        public float GetAttackSpeedModifier() { return 1.0f; }
	
        // status effects etc.

        public bool IsAlive()
        {
            // Alive is defined solely as not having the Downed status effect.
            return !m_Stats.HasStatusEffect(EStatusEffectType.Downed);
        }

        public bool HasStatusEffect(EStatusEffectType a_Effect) { return m_Stats.HasStatusEffect(a_Effect); }
        public ICollection<EStatusEffectType> GetActiveStatusEffects() { return m_Stats.GetActiveStatusEffects(); }

        public void InflictStatusEffect(EStatusEffectType a_Effect) { m_Stats.InflictStatusEffect(a_Effect); }
        public void CureStatusEffect(EStatusEffectType a_Effect) { m_Stats.CureStatusEffect(a_Effect); }

        /// <summary>
        /// Called back from UnitStatistics after an effect is inflicted; each case sets up that
        /// effect's runtime behaviour, then the inflicted message is sent for every effect.
        /// </summary>
        void OnStatusEffectInflicted(EStatusEffectType a_Effect)
        {
            switch (a_Effect)
            {
                case EStatusEffectType.Burn:
                    {
                        StatusEffectData effectData = Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(EStatusEffectType.Burn);
                        // A fresh TickedTimer restarts the tick phase whenever Burn is inflicted
                        // again.
                        m_BurnTimer = new TickedTimer(OnBurnStatusEffectTick, effectData.TickTimeSeconds);
                        m_BurnCureTimer.Reset();
                    }
                    break;
                case EStatusEffectType.Downed:
                    // Downed is handed to the unit itself, which reacts to being downed elsewhere.
                    BattleUnitComponent.OnDownedStatusInflicted();
                    break;
                case EStatusEffectType.Frost:
                    m_SimulationTimeMultiplier.AddModifier(m_FrostSimulationTimeModifier);
                    m_FrostCureTimer.Reset();
                    break;
                case EStatusEffectType.Stun:
                    m_SimulationTimeMultiplier.AddModifier(m_StunSimulationTimeModifier);
                    m_StunCureTimer.Reset();
                    // A unit stunned mid-order gets its turn delay set to zero before its orders
                    // are stopped; an idle unit keeps its running delay.
                    if (BattleUnitComponent.OrderManager.HasActiveOrder())
                    {
                        SetCurrentTurnDelay(0.0f);
                    }
                    BattleUnitComponent.OrderManager.StopAllOrders();
                    break;
                case EStatusEffectType.Poison:
		            break;
                default:
                    Assert.Fail("Unknown status effect inflicted " + a_Effect);
                    break;
            }

            MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Signal<BattleUnitStatusEffectInflictedMessage>(new BattleUnitStatusEffectInflictedMessage(a_Effect, BattleUnitComponent));
        }

        /// <summary>
        /// Mirrors OnStatusEffectInflicted; clearing m_BurnTimer also stops both burn timers from
        /// advancing in UpdateSimulation.
        /// </summary>
        void OnStatusEffectCured(EStatusEffectType a_Effect)
        {
            switch (a_Effect)
            {
                case EStatusEffectType.Burn:
                    m_BurnTimer = null;
                    break;
                case EStatusEffectType.Downed:
                    BattleUnitComponent.OnDownedStatusCured();
                    break;
                case EStatusEffectType.Frost:
                    m_SimulationTimeMultiplier.RemoveModifier(m_FrostSimulationTimeModifier);
                    break;
                case EStatusEffectType.Stun:
                    m_SimulationTimeMultiplier.RemoveModifier(m_StunSimulationTimeModifier);
                    break;
                case EStatusEffectType.Poison:
                    break;
                default:
                    Assert.Fail("Unknown status effect inflicted " + a_Effect);
                    break;
            }

            MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Signal<BattleUnitStatusEffectCuredMessage>(new BattleUnitStatusEffectCuredMessage(a_Effect, BattleUnitComponent));
        }

	    void OnBurnStatusEffectTick()
        {
            // Each tick removes a fraction of max health, e.g. max 200 and amount 0.05 gives 10
            // per tick. It calls ConsumeHealth directly, so it skips DealDamage's alive check and
            // sends no damaged message, though the health change still spawns damage text.
            m_Stats.ConsumeHealth(m_Stats.GetMaxHealth() * Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(EStatusEffectType.Burn).EffectAmount);
        }

        public float GetBurnStatusEffectProgressTimeUnit()
        {
            return m_BurnCureTimer.CurrentDelayUnit;
        }

        void OnBurnStatusEffectFinished()
        {
            // The cure timer may fire after the effect was already cured by other means; this
            // check keeps it from curing twice.
            if (HasStatusEffect(EStatusEffectType.Burn))
            {
                CureStatusEffect(EStatusEffectType.Burn);
            }
        }

        public void OnFrostStatusEffectFinished()
        {
            if (HasStatusEffect(EStatusEffectType.Frost))
            {
                CureStatusEffect(EStatusEffectType.Frost);
            }
        }

        public float GetFrostStatusEffectProgressTimeUnit()
        {
            return m_FrostCureTimer.CurrentDelayUnit;
        }

        void OnStunStatusEffectFinished()
        {
            if (HasStatusEffect(EStatusEffectType.Stun))
            {
                CureStatusEffect(EStatusEffectType.Stun);
            }
        }

        public float GetStunStatusEffectProgressTimeUnit()
        {
            return m_StunCureTimer.CurrentDelayUnit;
        }

        void OnBattleOrderFinished(BattleOrderFinishedMessage a_Message)
        {
            // The link is on this unit's own signaller, so only its own finished orders are
            // expected here.
            Assert.Check(a_Message.Unit == BattleUnitComponent, "Got an order finished message for a unit other than the current unit");

            if (HasStatusEffect(EStatusEffectType.Poison))
            {
                // Poison uses the same max-health fraction as Burn but is applied once per
                // finished order instead of on a timer.
                m_Stats.ConsumeHealth(m_Stats.GetMaxHealth() * Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(EStatusEffectType.Poison).EffectAmount);
            }
        }

        public float GetTimeMultiplierValue()
        {
            return Mathf.Max(0, m_SimulationTimeMultiplier.ModifiedBaseValue);
        }

        public string GetStatusEffectIcon(EStatusEffectType a_EffectType)
        {
            StatusEffectData effectData = Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(a_EffectType);

            return effectData.EffectIconPath;
        }

        public float GetStatusEffectProgress(EStatusEffectType a_EffectType)
        {
            // Effects without a cure timer (Poison, Downed) report full progress of 1.0.
            float progress = 1.0f;

            switch (a_EffectType)
            {
                case EStatusEffectType.Frost:
                    progress = GetFrostStatusEffectProgressTimeUnit();
                    break;
                case EStatusEffectType.Stun:
                    progress = GetStunStatusEffectProgressTimeUnit();
                    break;
                case EStatusEffectType.Burn:
                    progress = GetBurnStatusEffectProgressTimeUnit();
                    break;
                default:
                    break;
            }
            return progress;
        }
    }
}
