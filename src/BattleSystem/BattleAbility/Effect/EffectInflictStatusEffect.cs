using DalreDex.Statistics;
using DalreDex.StaticData;
using UnityEngine;


namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    /// <summary>
    /// The attribute registers this class with EffectFactory under the inflict-status type.
    /// </summary>
    [EffectType(EEffectType.InflictStatusEffect)]
    //! Inflicts status effects
    public class EffectInflictStatusEffect : EffectBase
    {
        private EStatusEffectType m_StatusEffect;
        private float m_Chance;

        //! Constructor
        public EffectInflictStatusEffect()
        {

        }

        //! Initialize from static data
        protected override void OnInitialize(BattleAbilityEffectData a_StaticData)
        {
            base.OnInitialize(a_StaticData);

            m_StatusEffect = a_StaticData.Attributes.GetValue<EStatusEffectType>(EBattleAbilityAttribute.StatusEffect);
            m_Chance = a_StaticData.Attributes.GetValue<float>(EBattleAbilityAttribute.StatusEffectChance);
        }

        //! Apply the effect on the battle unit
        public override void ApplyEffects(Unit.BattleUnit a_SourceUnit, TargetFilter.TargetList a_TargetList)
        {
            foreach (var target in a_TargetList)
            {
                // Units that already have this status are skipped, so the effect never stacks or
                // refreshes it, and no chance is rolled for them.
                if (target.TargetUnit != null
                    && !target.TargetUnit.Statistics.HasStatusEffect(m_StatusEffect)
                    && Random.value < m_Chance)
                {
                    target.TargetUnit.Statistics.InflictStatusEffect(m_StatusEffect);
                }
            }
        }

        //! Count the amount of inflicted status effect effects on one specific creature
        public override void CountNumEffects(BattleAbilityRawUnitEffects a_UnitEffects)
        {
            // This counts one per effect instance, regardless of how many units are hit.
            a_UnitEffects.NumInflictedStatusEffectEffects++;
        }

        //! Append an effect string given a unit effect context
        public override void ApplyRawEffects(RawAbilityEffect a_EffectEntry)
        {
            a_EffectEntry.AddInflictedStatusEffect(m_StatusEffect, m_Chance);
        }
    }
}
