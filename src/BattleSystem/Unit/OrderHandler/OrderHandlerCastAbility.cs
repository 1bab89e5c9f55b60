/*
 * Runs a timed ability cast for a unit. Activation checks mana and, for abilities without a
 * projectile, range; it then takes the casting cost and spawns an optional casting particle effect
 * at the unit. Each update advances the cast timer and keeps the effect's speed in step with the
 * unit's time multiplier. Once the timer passes the ability's cast time, the handler removes the
 * effect, creates the ability instance at the target and completes the order. Deactivating before
 * that point refunds the cost.
 */
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Unit.OrderHandler
{
    public class OrderHandlerCastAbility : OrderHandlerBase
    {
        private OrderCastAbility m_OrderMessage;
        /// <summary>
        /// Seconds of cast progress, reset to 0 on activation. It is compared against CastTime both
        /// to fire the ability and to decide whether deactivation refunds mana.
        /// </summary>
        private float m_ElapsedCastTime;
        /// <summary>
        /// Null when the ability has no cast effect prefab; DestroyParticleEffect sets it back to
        /// null.
        /// </summary>
        private BattleParticleEffect m_CastingParticleEffect;

        public OrderHandlerCastAbility() : base(EOrderHandlerType.CastAbility) {}

        public override void Initialize(BattleUnit a_BattleUnit, OrderBase a_OrderMessage)
        {
            base.Initialize(a_BattleUnit, a_OrderMessage);
            m_OrderMessage = (OrderCastAbility) a_OrderMessage;
        }

        protected override bool ValidateOrder()
        {
            // Problems are reported through Assert.Check; the method itself always returns true.
            Assert.Check(ParentUnit.Statistics.GetCurrentMana() >= m_OrderMessage.Ability.StaticData.CastingCost, "Invalid CastAbilityOrder: Not enough Mana");
            // Range is checked only for abilities without a projectile: the distance from unit to
            // target is compared with Range multiplied by HexGrid.GlobalToHexUnit.
            if (m_OrderMessage.Ability.HasProjectile() == false)
            {
                // THe projectile should be responsible for validating the distance to the target
                Assert.Check((ParentUnit.transform.position - m_OrderMessage.Target).magnitude <= m_OrderMessage.Ability.StaticData.Range * HexGrid.GlobalToHexUnit,
                    "Invalid cast ability order Target out of range.");
            }
            return true;
        }

        protected override void OnActivate()
        {
            m_ElapsedCastTime = 0.0f;
            // Mana is taken up front, and OnDeactivate gives it back if the cast did not finish.
            ParentUnit.Statistics.ConsumeMana(m_OrderMessage.Ability.StaticData.CastingCost);
            m_CastingParticleEffect = CreateCastingEffect();
        }

        protected override void OnUpdate(float a_DeltaTime)
        {
            m_ElapsedCastTime += a_DeltaTime;
            if (m_CastingParticleEffect != null && m_CastingParticleEffect.BattleEntityIsAlive)
            {
                // Updated every frame, so a change to the unit's time multiplier mid-cast reaches
                // the effect.
                m_CastingParticleEffect.SimulationSpeed = ParentUnit.Statistics.GetTimeMultiplierValue();
            }
            // The comparison is strict. With CastTime 1.0 and steps of 0.25, elapsed reaches 0.25,
            // 0.5, 0.75 and then 1.0, which does not fire; the ability fires on the fifth update,
            // at 1.25.
            if (m_ElapsedCastTime > m_OrderMessage.Ability.StaticData.CastTime)
            {
                // Effects that destroy themselves are left to do so; others are removed here
                // before the ability instance appears.
                DestroyParticleEffectIfRequired();
                m_OrderMessage.Ability.CreateInstance(ParentUnit, m_OrderMessage.Target);
                SignalOrderComplete(EOrderCompletionState.Success);
            }
        }

        protected override void OnDeactivate()
        {
            // No issue if we did not actually cast the spell before being activated. We should refund the mana
            if (m_ElapsedCastTime < m_OrderMessage.Ability.StaticData.CastTime)
            {
                ParentUnit.Statistics.RestoreMana(m_OrderMessage.Ability.StaticData.CastingCost);
            }

            // Does nothing if the effect was never created or was already destroyed when the cast
            // completed.
            DestroyParticleEffect();
        }

        public override string GetOrderIconPath()
        {
            return "UserInterface/Images/CastAbilityIcon";
        }

        private BattleParticleEffect CreateCastingEffect()
        {
            BattleParticleEffect battleParticleEffect = null;
            string prefabLocation = m_OrderMessage.Ability.StaticData.CastParticleEffectPrefab;

            // A null or empty prefab path means the ability has no cast effect, and null is
            // returned.
            if (!string.IsNullOrEmpty(prefabLocation))
            {
                GameObject particlePrefab = Resources.Load<GameObject>(prefabLocation);
                Assert.Check(particlePrefab != null,
                    "Unable to load cast particle effect at location " + prefabLocation + " for ability " + m_OrderMessage.Ability.StaticData.AbilityID);

                // Spawned at the unit's position with no rotation; the prefab must carry a
                // BattleParticleEffect component.
                GameObject particleEffectInstance = (GameObject)Object.Instantiate(particlePrefab, ParentUnit.transform.position, Quaternion.identity);
                battleParticleEffect = particleEffectInstance.GetComponent<BattleParticleEffect>();
                Assert.Check(battleParticleEffect != null, "Got a cast particle effect but no battle particle effect component was attached to the prefab");
            }
            return battleParticleEffect;
        }

        private void DestroyParticleEffectIfRequired()
        {
            if (m_CastingParticleEffect != null && m_CastingParticleEffect.BattleEntityIsAlive && !m_CastingParticleEffect.WillAutoDestroyParticleEffect())
            {
                DestroyParticleEffect();
            }
        }

        private void DestroyParticleEffect()
        {
            if (m_CastingParticleEffect != null && m_CastingParticleEffect.BattleEntityIsAlive)
            {
                m_CastingParticleEffect.DestroyEntity();
                m_CastingParticleEffect = null;
            }
        }

        public float GetRealSimulationTimeUntilCastingDone()
        {
            // Remaining cast time multiplied by the unit's time multiplier and clamped at 0. For
            // example, CastTime 2, elapsed 0.5 and multiplier 2 give (2 - 0.5) * 2 = 3.
            return Mathf.Max(0.0f, (m_OrderMessage.Ability.StaticData.CastTime - m_ElapsedCastTime)  * ParentUnit.Statistics.GetTimeMultiplierValue());
        }

        public OrderCastAbility GetOrderMessage()
        {
            return m_OrderMessage;
        }
    }
}
