/*
 * Kinds of filter that narrow which units count as targets.
 */
namespace DalreDex.BattleSystem.TargetFilter
{
    public enum ETargetFilterType
    {
        FactionRelation,
        AliveUnitsOnly,
        Self,
    }
}
