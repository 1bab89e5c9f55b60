/*
 * IDs of the considerations the AI scores and the actions it can choose.
 */
using UnityEngine;
using DalreDex.BattleSystem.Faction;

namespace DalreDex.StaticData {
    public enum EAIConsiderationID {

        /// <summary>
        /// Considerations are alphabetical with implicit values, so adding one shifts every later
        /// value, including the three Tweak entries after the list.
        /// </summary>
        AbilityCastTime,
        AbilityEnemyDamageDealt,
        AbilityFriendlyDamageDealt,
        AbilityProjectileClearPath,
        AbilityProjectileTravelTime,
        CanKill,
        HasEnoughMana,
        HealStrengthEnemy,
        HealStrengthFriendly,
        IsOutsideMoveRange,
        MeleeDamageDealt,
        MoveDistance,
        SelfPreservation,
        StatusEffectCureEnemy,
        StatusEffectCureFriendly,
        StatusEffectInflictEnemy,
        StatusEffectInflictFriendly,

        TweakEpsilonValue,
        TweakNull,
        TweakOne
    }

    public enum EAIActionID {
        AttackMove,
        CastAbility,
        CastBuffAbility,
        DefendMoveCloser,
        Idle
    }
}
