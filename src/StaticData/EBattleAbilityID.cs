/*
 * Battle ability IDs, alphabetical from Bonesplitter at 0; ELabelID lists ability labels in this
 * same order.
 */
using UnityEngine;
using DalreDex.Statistics;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.StaticData {
    public enum EBattleAbilityID {
        Bonesplitter = 0,
        Earthquake,
        Fireball,
        Fracture,
        Hail,
        Icicle,
        PoisonVines,
        RainOfRegeneration,
        RegeneratingDrop,
        SpitVenom,
    }
}
