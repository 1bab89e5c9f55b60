/*
 * Signalled by LevelLoader just before the chunk's GameObject is destroyed.
 */
using DalreDex.Dungeon.Level;

namespace DalreDex.Dungeon.Messages
{
    public class DungeonLevelStartedUnloading
	{
        public DungeonLevelStartedUnloading(DungeonLevelChunk a_LevelChunk)
		{
            LevelChunk = a_LevelChunk;
        }

        public DungeonLevelChunk LevelChunk { get; private set; } 
	}
}
