/*
 * Battle unit type IDs: Alex at 0, then alphabetical, ending with SlimeAI_Red at 12.
 */
using UnityEngine;
using DalreDex.Statistics;

namespace DalreDex.StaticData {
    public enum EBattleUnitType {
        Alex = 0,
        Bat,
        CaveCrab,
        CaveScorpion,
        EnemyCaster,
        EnemyHealer,
        EnemyHybrid,
        PlayerCaster,
        PlayerHealer,
        Scarpea,
        Slime,
        SlimeAI_Green,
        SlimeAI_Red
    }
}
