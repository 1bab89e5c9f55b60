using UnityEngine;
using DalreDex.Localization;
using DalreDex.StaticData;
using System;

namespace DalreDex.Dungeon.UtilityAbility.PartyEffect {
    /// <summary>
    /// AllAvailable is zero and so is the default apply type.
    /// </summary>
    public enum EPartyEffectApplyType {
        AllAvailable,
        FirstRequired
    }

    // Determines the effect
    public enum EPartyEffectType {
        Heal,
        CureStatusEffect

    }

    // Sets a property for the specified party effect
    public enum EPartyEffectProperty {
        Type,
        Potency,
        PercentualPotency,
        StatusEffect

    }
}
