/*
 * Signalled by LevelLoader as a load starts; it carries the requested level ID.
 */
namespace DalreDex.Dungeon.Messages
{
public class DungeonLevelStartedLoading
{
    public DungeonLevelStartedLoading(string a_LevelID)
	{
        LevelID = a_LevelID;
    }

    public string LevelID { get; private set; }
}
}
