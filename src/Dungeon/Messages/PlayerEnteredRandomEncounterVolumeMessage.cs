/*
 * A message that carries the random encounter volume the player has entered.
 */
using DalreDex.Dungeon;

namespace DalreDex.Dungeon.Messages
{
public class PlayerEnteredRandomEncounterVolumeMessage 
{
	public PlayerEnteredRandomEncounterVolumeMessage( DungeonRandomEncounterVolume a_Volume )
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
