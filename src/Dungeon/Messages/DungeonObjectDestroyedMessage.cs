/*
 * A message that carries the DungeonObject that is being destroyed.
 */
using UnityEngine;


namespace DalreDex.Dungeon.Messages
{
public class DungeonObjectDestroyedMessage 
{
	public DungeonObjectDestroyedMessage( DungeonObject a_Object )
	{
		DungeonObject = a_Object;
	}
	
	public DungeonObject DungeonObject
    { 
        get; 
        private set;
    }
}
}
