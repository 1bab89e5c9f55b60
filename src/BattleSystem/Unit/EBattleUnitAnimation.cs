/*
 * Names the animations a battle unit plays: attacking, idling and walking.
 */
using UnityEngine;
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.BattleSystem.Unit;
using DalreDex.Statistics;

namespace DalreDex.BattleSystem.Unit
{
    public enum EBattleUnitAnimation
    {
        Attack,
        Idle,
        Walk
    }
}
