//////////////////////////////////////////////////////////////////////
// GameStateGameCore.cs
//
// State for the game core. Contains subsystems that are intended
// to persist and are not tied to a specific game state
//
// Date:   01/07/2014
//////////////////////////////////////////////////////////////////////

using DalreDex.Core;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.Dungeon.UtilityAbility;
using DalreDex.Statistics;

namespace DalreDex.GameState
{
    //////////////////////////////////////////////////////////////////////
    /// GameStateGameCore
    //////////////////////////////////////////////////////////////////////
    public class GameStateGameCore : GameStateBase
    {
        //////////////////////////////////////////////////////////////////////
        /// Ctor
        //////////////////////////////////////////////////////////////////////
        public GameStateGameCore() : base(EGameStateType.GameCore)
        {
        }

        //////////////////////////////////////////////////////////////////////
        /// GameStateBase functionality
        //////////////////////////////////////////////////////////////////////
        public override void OnEnterGameState(GameStateBase a_PreviousGameState)
        {
            //Create subsystems
            Singleton<FactionManager>.CreateInstance();
            // These are created when the core state is entered. The dungeon state fetches
            // UtilityAbilityManager through Singleton in its constructor, so the core state has to
            // be entered before it, as the initializer does.
            Singleton<UtilityAbilityManager>.CreateInstance();
            Singleton<BattleAbilityManager>.CreateInstance();
            Singleton<StatusEffectDataManager>.CreateInstance();
        }

        public override void OnLeaveGameState()
        {
            //Destroy subsystems
            Singleton<BattleAbilityManager>.DestroyInstance();
            // All four singletons are torn down on leave, in a different order from the one they
            // were created in.
            Singleton<UtilityAbilityManager>.DestroyInstance();
            Singleton<FactionManager>.DestroyInstance();
            Singleton<StatusEffectDataManager>.DestroyInstance();
        }
    }
}
