/*
 * Signalled by LevelLoader last in a load, after the loading flag is cleared.
 */
using DalreDex.Dungeon.Level;

namespace DalreDex.Dungeon.Messages
{
    public class DungeonLevelFinishedLoading
	{
        public DungeonLevelFinishedLoading(DungeonLevelChunk a_Chunk)
		{
			LevelChunk = a_Chunk;
		}
		
        public DungeonLevelChunk LevelChunk { get; private set; } 
	}
}
