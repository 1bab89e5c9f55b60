/*
 * Abstract party effect. LoadProperties takes settings from static data and reads none by default,
 * HasEffect says whether applying the effect would matter and is true by default, and
 * PerformEffect applies it to one member.
 */
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.Party;
using DalreDex.StaticData;
using UnityEngine;
using UnityEngine.UI;

namespace DalreDex.Dungeon.UtilityAbility.PartyEffect
{
  public abstract class PartyEffectBase
  {
    public abstract void PerformEffect(PartyMember a_PartyMember);
    public virtual void LoadProperties( UtilityAbilityData.AttributeData.PartyEffectEntry a_Properties) { }
    public virtual bool HasEffect(PartyMember a_PartyMember) { return true; }
  }
}
