/*
 * A message that carries the random encounter volume the player has left.
 */
using DalreDex.Dungeon;

namespace DalreDex.Dungeon.Messages
{
public class PlayerExitedRandomEncounterVolumeMessage 
{
	public PlayerExitedRandomEncounterVolumeMessage( DungeonRandomEncounterVolume a_Volume )
	{
		Volume = a_Volume;
	}
	
    public DungeonRandomEncounterVolume Volume 
    { 
        get;
        private set;
    }
}
}
