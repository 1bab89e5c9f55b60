/*
 * A message that carries the InteractableObject that is being destroyed.
 */
using UnityEngine;
using DalreDex.Dungeon.Interactable;

namespace DalreDex.Dungeon.Messages
{
public class DungeonInteractableObjectDestroyedMessage 
{
	public DungeonInteractableObjectDestroyedMessage( InteractableObject a_Object )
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
