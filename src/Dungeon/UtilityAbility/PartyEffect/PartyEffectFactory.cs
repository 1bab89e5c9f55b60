/*
 * A factory keyed by EPartyEffectType that produces PartyEffectBase types through the
 * PartyEffectTypeAttribute on each effect class. The override gives the generic base the
 * attribute's effect type as the key.
 */
using DalreDex.Core.Factory;
using DalreDex.Localization;
using DalreDex.Party;
using UnityEngine;
using UnityEngine.UI;

namespace DalreDex.Dungeon.UtilityAbility.PartyEffect
{
  public class PartyEffectFactory : AttributeTypeFactory<PartyEffectFactory, PartyEffectTypeAttribute, EPartyEffectType, PartyEffectBase>
  {
    protected override EPartyEffectType GetInputTypeFromAttribute(PartyEffectTypeAttribute a_Attribute)
    {
      return a_Attribute.EffectType;
    }
  }
  /// <summary>
  /// Placed on effect classes, as on PartyEffectHeal and PartyEffectCureStatusEffect, to declare
  /// which effect type each one implements.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class)]
  public class PartyEffectTypeAttribute : System.Attribute
  {
    public PartyEffectTypeAttribute(EPartyEffectType a_Type)
    {
      EffectType = a_Type;
    }

    public EPartyEffectType EffectType { get; private set; }
  }
}
