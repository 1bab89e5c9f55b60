using DalreDex.Utility;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.Party;
using DalreDex.Saving;
using DalreDex.UserInterface.Controller;
using UnityEngine;

namespace DalreDex.TestCases
{
    /// <summary>
    /// Scene script that opens the dungeon menu on its ability page.
    /// </summary>
    public class UserInterfaceDungeonMenuTest : MonoBehaviour
    {
        private DungeonMenuController m_DungeonMenuController;

        private void Start()
        {
            // The core state is entered before the debug state on top of it.
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.GameCore));
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));
        }

        private void Update()
        {
            // The menu is built on the first Update, not in Start, so it comes after the state
            // changes have taken effect.
            if (m_DungeonMenuController == null)
            {
                CreateMenuController();
            }
        }

        private void CreateMenuController()
        {
            m_DungeonMenuController = new DungeonMenuController();
            // The party is the one the game builds by default: from an empty party chunk, which
            // falls back to the configured default members.
            PartyManager partyManager = new PartyManager();
            partyManager.CreateFromSaveChunk(new SaveGameChunkParty());
            // The cast function and the quickbar are null; only the party and the opening page
            // are set.
            m_DungeonMenuController.Config(null, partyManager, null, EDungeonMenu.Ability);
        }

        private void DestroyController()
        {
            m_DungeonMenuController.Destroy();
        }
    }
}
