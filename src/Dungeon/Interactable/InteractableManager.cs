/*
 * Keeps a list of live interactable objects in step with the created and destroyed messages on the
 * level's dungeon signaller. It also answers radius queries over that list. Registration asserts
 * against duplicates, and removal asserts against unknown objects.
 */
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.Dungeon.Messages;
using UnityEngine;

namespace DalreDex.Dungeon.Interactable
{
	public class InteractableManager
	{
		private readonly List<InteractableObject> m_InteractableList;
		private readonly SignalLink m_InteractableObjectCreated = new SignalLink();
		private readonly SignalLink m_InteractableObjectDestroyed = new SignalLink();

		public InteractableManager( DungeonLevelManager a_LevelManager )
		{
			m_InteractableList = new List<InteractableObject>();

			a_LevelManager.DungeonMessageSignaller.Link<DungeonInteractableObjectCreatedMessage>( ref m_InteractableObjectCreated, OnInteractableCreated );
			a_LevelManager.DungeonMessageSignaller.Link<DungeonInteractableObjectDestroyedMessage>( ref m_InteractableObjectDestroyed, OnInteractableDestroyed );
		}

		public void OnInteractableCreated( DungeonInteractableObjectCreatedMessage a_Message )
		{
			RegisterObject( a_Message.Interactable );
		}

		public void OnInteractableDestroyed( DungeonInteractableObjectDestroyedMessage a_Message )
		{
			DeregisterObject( a_Message.Interactable );
		}

		private void RegisterObject( InteractableObject a_Interactable )
		{
			// A second created message for the same object fails the assert instead of adding a
			// duplicate entry.
			Assert.Check( !m_InteractableList.Contains( a_Interactable ), "Interactible already registered" );
			m_InteractableList.Add( a_Interactable );
		}

		private void DeregisterObject( InteractableObject a_Interactable )
		{
			Assert.Check( m_InteractableList.Contains( a_Interactable ), "Interactible object not registered in Interactable manager" );
			m_InteractableList.Remove( a_Interactable );
		}

		public List<InteractableObject> GetInteractableObjectList()
		{
			// Returns the live list itself, so callers see later registrations, and any change a
			// caller makes alters the manager's own list.
			return m_InteractableList;
		}

		public List<InteractableObject> GetInteractableObjectsInRadius( Vector3 a_Center, float a_Radius )
		{
			var interactableList = new List<InteractableObject>();
			foreach ( InteractableObject interactable in m_InteractableList )
			{
				float distance = ( interactable.transform.position - a_Center ).magnitude;
				// Linear scan with a strict comparison: with radius 2, an object exactly 2 units
				// from the centre is left out.
				if ( distance < a_Radius )
				{
					interactableList.Add( interactable );
				}
			}
			return interactableList;
		}
	}
}
