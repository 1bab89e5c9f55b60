/*
 * Results a unit's move can report, from success to occupied node.
 */
using UnityEngine;

namespace DalreDex.BattleSystem.Unit.Movement {
    public enum EMoveResult {
        Success,
        MovementStopped,
        UnitDied,
        Error_PathNodeOccupied,
    }
}
