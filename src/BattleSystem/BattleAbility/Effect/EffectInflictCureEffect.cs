using DalreDex.Statistics;
using DalreDex.StaticData;
using UnityEngine;


namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    /// <summary>
    /// The attribute registers this class with EffectFactory under the cure type.
    /// </summary>
    [EffectType(EEffectType.CureStatusEffect)]
    //! Cures status effects
    public class EffectInflictCureEffect : EffectBase
    {
        private EStatusEffectType m_StatusEffect;
        private float m_Chance;

        //! Constructor
        public EffectInflictCureEffect()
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
                // The chance is only rolled when the unit already has the status, so the chance
                // applies only to afflicted units; Random.value lies in [0, 1], so a chance of 1
                // or more always cures and 0 never does.
                if (target.TargetUnit != null && target.TargetUnit.Statistics.HasStatusEffect(m_StatusEffect) && Random.value < m_Chance)
                {
                    target.TargetUnit.Statistics.CureStatusEffect(m_StatusEffect);
                }
            }
        }

        //! Count the amount of "cured status effect" effects on one specific creature
        public override void CountNumEffects(BattleAbilityRawUnitEffects a_UnitEffects)
        {
            // This counts one per effect instance, not per unit cured.
            a_UnitEffects.NumCuredStatusEffectEffects++;
        }

        //! Append an effect string given a unit effect context
        public override void ApplyRawEffects(RawAbilityEffect a_EffectEntry)
        {
            // The chance is recorded uncapped here; RawAbilityEffect caps the summed chance at 1.
            a_EffectEntry.AddCuredStatusEffect(m_StatusEffect, m_Chance);
        }
    }
}
