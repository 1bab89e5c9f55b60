/*
 * Signalled by LevelLoader after the player has been placed at the destination portal.
 */
using DalreDex.Dungeon.Level;

namespace DalreDex.Dungeon.Messages
{
    public class DungeonPlayerLevelTransitionFinished
	{
        public DungeonPlayerLevelTransitionFinished(DungeonLevelChunk a_NewChunk)
		{
            NewChunk = a_NewChunk;
        }

        public DungeonLevelChunk NewChunk { get; private set; }
	}
}
