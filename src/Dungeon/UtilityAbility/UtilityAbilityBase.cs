/*
 * Base for castable utility abilities. LoadFromStaticData copies the id, display name, description
 * label, icon path and casting cost from static data into properties that only this class sets.
 * Subclasses supply their ability group and their casting logic through UpdateCasting.
 */
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.StaticData;
using UnityEngine;
using UnityEngine.UI;

namespace DalreDex.Dungeon.UtilityAbility
{
  public abstract class UtilityAbilityBase
  {
    public abstract EUtilityAbilityGroup AbilityGroup { get; }

    public EUtilityAbilityID AbilityID { get; private set; }

    public TextLabel AbilityDisplayName { get; private set; }

    public TextLabel AbilityDescriptionLabel { get; private set; }

    public string AbilityDisplayIconPath { get; private set; }

    public float ManaCost { get; private set; }

    /// <summary>
    /// Until this runs, the properties hold default values. Overrides should call the base so these
    /// properties stay filled.
    /// </summary>
    public virtual void LoadFromStaticData(UtilityAbilityData a_Data)
    {
      AbilityID = a_Data.AbilityID;
      AbilityDisplayName = new TextLabel(a_Data.DisplayName);
      AbilityDescriptionLabel = new TextLabel(a_Data.DescriptionLabel);
      AbilityDisplayIconPath = a_Data.IconPath;
      ManaCost = a_Data.CastingCost;
    }

    public abstract void UpdateCasting();
  }
}
