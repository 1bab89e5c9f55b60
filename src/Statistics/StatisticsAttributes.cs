/*
 * Defines the calculator delegate that turns a base value and a modifier collection into a final
 * statistic value, plus enums for modifier kind and group, the statistic IDs and status effect
 * types.
 */
using DalreDex.StaticData;
using DalreDex.Localization;
using UnityEngine;

namespace DalreDex.Statistics
{
    public delegate float StatisticCalculatorFunction(
        float a_BaseValue,
        StatisticModifierCollection a_ModifierCollection
        );

    public enum EModifierType
    {
        Percentual,
        Absolute
    }

    public enum EModifierGroup
    {
        Global,
        Dungeon,
        Battle
    }

    // Identifies each statistic in character sheets etc.
    public enum StatisticID
    {
        Health = 0,
        Mana,
        Attack,
        Defense,
        MovementPoints,
        Agility,
        MovementSpeed
    }

    public enum EStatusEffectType
    {
        Burn,
        Downed,
        Poison,
        Frost,
        Stun
    }

}
