/*
 * Lists how two factions relate; Invalid is value 0, the default.
 */
namespace DalreDex.BattleSystem.Faction
{
    public enum EFactionRelation {
        Invalid,
        Friendly,
        Enemy
    }
}
