/*
 * A message that carries the InteractableObject that was just created.
 */
using UnityEngine;
using DalreDex.Dungeon.Interactable;

namespace DalreDex.Dungeon.Messages
{
public class DungeonInteractableObjectCreatedMessage 
{
	public DungeonInteractableObjectCreatedMessage( InteractableObject a_Object )
	{
		Interactable = a_Object;
	}
	
    public InteractableObject Interactable 
    { 
        get; 
        private set;
    }
}
}
