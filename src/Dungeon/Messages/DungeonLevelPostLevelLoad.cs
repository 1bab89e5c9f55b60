/*
 * Signalled by LevelLoader once the new chunk is found, before loading is marked as finished.
 */
using UnityEngine;
using DalreDex.Dungeon.Level;

namespace DalreDex.Dungeon.Messages
{
public class DungeonLevelPostLevelLoad
{
    public DungeonLevelPostLevelLoad(DungeonLevelChunk a_LevelChunk)
	{
        LevelChunk = a_LevelChunk;
	}

    public DungeonLevelChunk LevelChunk { get; private set; }
}
}
