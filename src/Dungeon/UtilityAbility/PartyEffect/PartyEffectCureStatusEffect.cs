/*
 * A party effect that removes one configured status effect from a party member.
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
  [PartyEffectType(EPartyEffectType.CureStatusEffect)]
  public class PartyEffectCureStatusEffect : PartyEffectBase
  {
    private EStatusEffectType m_StatusEffectToCure;

    public override void LoadProperties(UtilityAbilityData.AttributeData.PartyEffectEntry a_Properties) 
    { 
      base.LoadProperties(a_Properties);

      // Static data must name the StatusEffect property. This has to run before PerformEffect or
      // HasEffect, since both read the status type stored here.
      Assert.Check(a_Properties.HasValue(EPartyEffectProperty.StatusEffect), "Cure status effect party effect must specify the StatusEffect property");
      m_StatusEffectToCure = a_Properties.GetValue<EStatusEffectType>(EPartyEffectProperty.StatusEffect);
    }

    public override void PerformEffect(PartyMember a_PartyMember)
    {
      // Curing is skipped when the member lacks the status, so an unaffected member is left
      // unchanged.
      if (a_PartyMember.Stats.HasStatusEffect(m_StatusEffectToCure))
      {
        a_PartyMember.Stats.CureStatusEffect(m_StatusEffectToCure);
      }
    }

    public override bool HasEffect(PartyMember a_PartyMember)
    {
      // Reports an effect only for members that currently have the status.
      return a_PartyMember.Stats.HasStatusEffect(m_StatusEffectToCure);
    }
  }
}
