/*
 * Unity component that boots the game from its Start method. It enters the persistent core state
 * first, then the state chosen in the inspector, building parameters that suit that state's type.
 * The serialized fields let a scene start straight in a dungeon loader or a battle loader for a
 * given level or encounter.
 */
using UnityEngine;
using DalreDex.Core;

namespace DalreDex.GameState
{
    public class GameStateInitializer : MonoBehaviour
    {
        [SerializeField]
        private EGameStateType m_InitialGameState = EGameStateType.Battle;
        [SerializeField]
        private string m_DungeonLevelToLoad = "TestLevel2";
        [SerializeField]
        private StaticData.EEncounterID m_EncounterToLoad = StaticData.EEncounterID.TestEncounter;


        public string DungeonLevelToLoad
        {
            get { return m_DungeonLevelToLoad; }
            set { m_DungeonLevelToLoad = value; }
        }


        // Use this for initialization
        private void Start()
        {
            //Enter game core state
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.GameCore));
            // GameCore is entered first so its shared singletons exist by the time the chosen
            // state is built.
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(CreateParametersForGameStateType(m_InitialGameState));
        }

        private GameStateParameters CreateParametersForGameStateType(EGameStateType a_Type)
        {
            GameStateParameters parameters = null;
            switch(a_Type)
            {
                case EGameStateType.DungeonLoader:
                    parameters = new GameStateParametersDungeonLoader(m_DungeonLevelToLoad);
                    break;

                case EGameStateType.BattleLoader:
                    // No party is passed, so the battle contains only the encounter's spawned
                    // units.
                    parameters = new GameStateParametersBattleLoader(m_EncounterToLoad, null, new BattleSystem.BattleResult());
                    break;

                default:
                    // Every other type gets plain parameters that carry only the type.
                    parameters = new GameStateParameters(a_Type);
                    break;
            }

            return parameters;
        }
    }
}
