/*
 * Game states, each a loader or running mode, plus debug states.
 */
using DalreDex.StaticData;

namespace DalreDex.GameState {
    public enum EGameStateType {
        BattleLoader,
        Battle,
        DungeonLoader,
        Dungeon,
        MainMenu,
        GameCore,
        EmptyDebugState
    }
}
