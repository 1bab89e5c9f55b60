/*
 * Chooses the turn handler from the unit's faction, looked up by ID in FactionManager.
 * Player-controlled factions get TurnHandlerPlayer and all others get TurnHandlerAI, which has
 * already completed its turn when returned.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;

namespace DalreDex.BattleSystem.Turn
{
    public static class TurnHandlerFactory
    {
        public static TurnHandlerBase CreateTurnHandlerForUnit(BattleUnit a_BattleUnit)
        {
            FactionInfo factionInfo = Singleton<FactionManager>.GetInstance().GetFactionById(a_BattleUnit.Faction.FactionID);

            if (factionInfo.IsPlayerControlled)
            {
                return new TurnHandlerPlayer(a_BattleUnit);
            }
            else
            {
                return new TurnHandlerAI(a_BattleUnit);
            }
        }
    }
}
