/*
 * Enums for a battle grid: what terrain a tile has, how it is highlighted, and whether a cell is
 * free, blocked or occupied.
 */
using DalreDex.StaticData;
using DalreDex.Localization;
using UnityEngine;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Grid
{
    public enum EBattleTileType {
        Normal = 0,
        Water,
        Mountain,
        NonWalkable,
        CameraBound,
        Pillar
    }

    public enum ETileHighlightType {
        None = 0,
        ValidMoveDestination,
        PathQueued,
        AttackableTile,
        SelectedUnit,
        /// <summary>
        /// Highlight_Count is 5, one past SelectedUnit, so it counts None and the four highlight
        /// kinds.
        /// </summary>
        Highlight_Count
    }

    public enum EGridState {
        FREE = 0,
        BLOCKED = 1,
        OCCUPIED = 2,
        PATH_SEARCH_BLOCKED = 3
    }
}
