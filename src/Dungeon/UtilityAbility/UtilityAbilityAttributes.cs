/*
 * Groups and types of utility abilities, and the attributes their data can set, such as cast
 * range, how party effects apply, and the effects.
 */
using UnityEngine;
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.Dungeon.UtilityAbility.PartyEffect;

namespace DalreDex.Dungeon.UtilityAbility {
    public enum EUtilityAbilityGroup {
        DungeonInteraction,
        PartyTargeted
    }

    public enum EUtilityAbilityType {
        Frost,
        Move,
        Melt,
        PartyEffectSingle,
        PartyEffectAll
    }

    public enum EUtilityAbilityAttribute
    {
        CastRange,
        PartyEffectApplyType,
        PartyEffects
    }
}
