/*
 * On start, enters the empty debug game state and then creates an AttackMove action through the
 * factory, discarding the result.
 */
using DalreDex.BattleSystem.AI.Action;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class TestCaseBattleAI : MonoBehaviour
    {
        #region Methods (1) 

        // Private Methods (1) 

        private void Start()
        {
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));

            ActionFactory.CreateActionByActionID(EAIActionID.AttackMove);
        }

        #endregion Methods 
    }
}
