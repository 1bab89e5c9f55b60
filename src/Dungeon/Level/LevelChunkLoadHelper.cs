/*
 * A static handoff slot that passes the loading manager and level ID to the DungeonLevelChunk
 * being created. The setter asserts when a second non-null manager is set while one is still held.
 * Assigning null always succeeds and frees the slot.
 */
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.Dungeon.Level
{
public class LevelChunkLoadHelper
{
	public static DungeonLevelManager DungeonManagerLoading
    {
        get
        {
            return m_DungeonManagerLoading;
        }
        set
        {
            if( value != null )
            {
                Assert.Check( m_DungeonManagerLoading == null, "Trying to load two dungeon chunks at the same time" );
            }
            m_DungeonManagerLoading = value;
        }
    }
    public static string CurrentLoadingLevelID { get; set; }
    private static DungeonLevelManager m_DungeonManagerLoading = null;
}

}
