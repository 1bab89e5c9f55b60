/*
 * A message that carries the DungeonObject that was just created.
 */
using UnityEngine;

namespace DalreDex.Dungeon.Messages
{
public class DungeonObjectCreatedMessage 
{
	public DungeonObjectCreatedMessage( DungeonObject a_Object )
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
