/*
 * Debug component that maps keys to game state actions each frame: T enters a battle for the first
 * playtest encounter and Y leaves the battle; S saves, D swaps the dungeon for the empty debug
 * state, and F loads the save and enters the dungeon from it. T and Y form one chain and S, D and
 * F another, so one key from each chain can act in the same frame.
 */
using DalreDex.BattleSystem;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.Saving;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class TestCaseDebugCommands : MonoBehaviour
    {
        #region Methods (1) 

        // Public Methods (1) 

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.T))
            {
                MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParametersBattleLoader(StaticData.EEncounterID.PlaytestEncounter1, null, new BattleResult()));    
            }
            else if (Input.GetKeyDown(KeyCode.Y))
            {
                MonoSingleton<GameStateManager>.GetInstance().LeaveGameState(EGameStateType.Battle);
            }

            if (Input.GetKeyDown(KeyCode.S))
            {
                MonoSingleton<SaveGameManager>.GetInstance().SaveGame();
            }
            else if (Input.GetKeyDown(KeyCode.D))
            {
                // In both swaps the old state is left before the new one is entered.
                MonoSingleton<GameStateManager>.GetInstance().LeaveGameState(EGameStateType.Dungeon);
                MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));
            }
            else if (Input.GetKeyDown(KeyCode.F))
            {
                MonoSingleton<GameStateManager>.GetInstance().LeaveGameState(EGameStateType.EmptyDebugState);
                SaveGame saveGame = MonoSingleton<SaveGameManager>.GetInstance().LoadGame();
                MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParametersDungeonLoader(saveGame));
            }
        }

        #endregion Methods 
    }
}
