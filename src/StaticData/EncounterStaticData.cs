/*
 * IDs for factions, random encounter sets, battle win and loss conditions and encounters, each
 * enum counting up from an explicit 0.
 */
using UnityEngine;

namespace DalreDex.StaticData {
    public enum EFactionID {
        /// <summary>
        /// Faction order matches the Faction_ labels in ELabelID, so AIFaction0 maps to Faction_AI0
        /// at the same offset.
        /// </summary>
        AIFaction0 = 0,
        Enemy,
        Player
    }

    public enum ERandomEncounterTypeID {
        CaveEntranceRandom = 0,
        CaveEntranceRandom2_WallSection,
        NoEncounters,
    }

    public enum EBattleWinLossConditionID {
        AllEnemyUnitsDead = 0,
        AllPlayerUnitsDead
    }

    public enum EEncounterID {
        AITestEncounter = 0,
        CaveEntranceEncounters1,
        CaveEntranceEncounters2,
        CaveEntranceEncounters3,
        CaveEntranceEncounters4,
        CaveEntranceEncounters5,
        PlaytestBossEncounter1,
        PlaytestEncounter1,
        PlaytestEncounter2,
        PlaytestEncounter3,
        TestEncounter
    }
}
