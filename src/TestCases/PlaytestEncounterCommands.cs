/*
 * Debug component that checks the number keys 1 to 4 each frame and starts the matching playtest
 * encounter from the running dungeon state. The keys form one else-if chain, so at most one
 * encounter starts per frame and the lowest number wins when several keys go down together.
 */
using DalreDex.Core;
using DalreDex.GameState;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class PlaytestEncounterCommands : MonoBehaviour
    {
        #region Methods (2) 

        // Public Methods (1) 

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                StartEncounter(StaticData.EEncounterID.PlaytestEncounter1);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                StartEncounter(StaticData.EEncounterID.PlaytestEncounter2);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                StartEncounter(StaticData.EEncounterID.PlaytestEncounter3);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                StartEncounter(StaticData.EEncounterID.PlaytestBossEncounter1);
            }
        }

        // Private Methods (1) 

        private void StartEncounter(StaticData.EEncounterID a_Encounter)
        {
            // The cast assumes the first dungeon state found is a GameStateDungeon.
            var gameStateDungeon = (GameStateDungeon) MonoSingleton<GameStateManager>.GetInstance().FindFirstGameStateOfType(EGameStateType.Dungeon);
            gameStateDungeon.TransitionToBattle(a_Encounter);
        }


        #endregion Methods 
    }
}
