/*
 * A party effect that changes a member's health by a flat amount or by a fraction of maximum
 * health, and deals damage when the amount is negative.
 */
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.Party;
using DalreDex.StaticData;
using DalreDex.Statistics;
using UnityEngine;
using UnityEngine.UI;

namespace DalreDex.Dungeon.UtilityAbility.PartyEffect
{
  [PartyEffectType(EPartyEffectType.Heal)]
  public class PartyEffectHeal : PartyEffectBase
  {
    private bool m_IsPercentual = false;
    private float m_HealPotency = 1.0f;

    public override void LoadProperties(UtilityAbilityData.AttributeData.PartyEffectEntry a_Properties)
    {
      base.LoadProperties(a_Properties);

      // Potency takes precedence when both properties are present. With neither, the assert fires,
      // and if it returns, the default flat potency of 1 stays.
      if (a_Properties.HasValue(EPartyEffectProperty.Potency))
      {
        m_HealPotency = a_Properties.GetValue<float>(EPartyEffectProperty.Potency);
        m_IsPercentual = false;
      }
      else if (a_Properties.HasValue(EPartyEffectProperty.PercentualPotency))
      {
        m_HealPotency = a_Properties.GetValue<float>(EPartyEffectProperty.PercentualPotency);
        m_IsPercentual = true;
      }
      else
      {
        Assert.Fail("Heal Party Effect requires the 'Potency' or 'PercentualPotency' attribute to be defined");
      }
    }

    public override void PerformEffect(PartyMember a_PartyMember)
    {
      float healAmount = m_HealPotency;
      if (m_IsPercentual)
      {
        healAmount = GetHealAmountForPercentualPotency(m_HealPotency, a_PartyMember);
      }

      // Positive amounts restore health. Zero or negative amounts go to ConsumeHealth negated, so
      // a potency of -10 consumes 10.
      if (healAmount > 0.0f)
      {
        a_PartyMember.Stats.RestoreHealth(healAmount);
      }
      else
      {
        a_PartyMember.Stats.ConsumeHealth(-healAmount);
      }
    }

    private float GetHealAmountForPercentualPotency(float a_Potency, PartyMember a_PartyMember)
    {
      // PercentualPotency is a fraction of maximum health: 0.25 on a member with 200 maximum
      // health gives 50.
      return a_PartyMember.Stats.GetMaxHealth() * a_Potency;
    }

    public override bool HasEffect(PartyMember a_PartyMember)
    {
      // Downed members report no effect. Otherwise a negative potency always reports an effect,
      // and a healing one only when the member is below full health.
      return !a_PartyMember.Stats.HasStatusEffect(EStatusEffectType.Downed) &&
      (m_HealPotency < 0.0f || a_PartyMember.Stats.GetCurrentHealth() != a_PartyMember.Stats.GetMaxHealth());
    }
  }
}
