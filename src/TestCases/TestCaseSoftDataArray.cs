/*
 * Switches the game state manager into the empty debug state when the scene starts. The per-frame
 * update is empty, so nothing more happens afterwards.
 */
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.UserInterface;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.Statistics;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class TestCaseSoftDataArray : MonoBehaviour
    {
        private void Start()
        {
            GameStateManager.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));
        }

        private void Update()
        {
        }
    }
}
