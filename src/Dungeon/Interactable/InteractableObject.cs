/*
 * A component that announces itself to the dungeon message signaller when it is initialized and
 * when it is destroyed. It gathers the interactions offered by sibling InteractionBase components
 * into one slot per interaction type. After announcing, Initialize empties the slots and asks each
 * sibling to register itself. A lookup by type then returns the registered component, or null if
 * no sibling registered that type.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Dungeon.Messages;
using UnityEngine;

namespace DalreDex.Dungeon.Interactable
{
	/// <summary>
	/// Holds at most one interaction per InteractionType, indexed by the enum value; the array
	/// length of InteractionTypeCount limits the enum to values below InteractionTypeCount.
	/// </summary>
	public class InteractableObject : DungeonObjectComponent
	{
		private readonly InteractionBase[] m_InteractionList;

		public InteractableObject()
		{
			// Slots start null.
			m_InteractionList = new InteractionBase[(int)InteractionType.InteractionTypeCount];
		}

		#region serialization

		protected override void SerializeData( DalreDex.Saving.SavableObjectSerializer a_Serializer )
		{
		}

		#endregion

		#region unity override 

		protected override void Initialize()
		{
			base.Initialize();

			// Needs a DungeonObject on the same game object. InteractableManager adds this object
			// to its list when it receives the created message.
			GetComponent<DungeonObject>().AttachedDungeonManager.DungeonMessageSignaller.Signal( new DungeonInteractableObjectCreatedMessage( this ) );

			for( int i = 0; i < (int)InteractionType.InteractionTypeCount; ++i )
			{
				m_InteractionList[i] = null;
			}

			RefreshInteractableList();
		}

		private void RefreshInteractableList()
		{
			for( int i = 0; i < m_InteractionList.Length; ++i )
			{
				m_InteractionList[i] = null;
			}

			// Each sibling writes its own slots. When two siblings claim the same type, the one
			// registered later in GetComponents order keeps the slot.
			InteractionBase[] interactions = GetComponents<InteractionBase>();
			foreach( InteractionBase interaction in interactions )
			{
				interaction.RegisterInteractions( this );
			}
		}

		protected override void OnComponentDestroyed()
		{
			base.OnComponentDestroyed();

			GetComponent<DungeonObject>().AttachedDungeonManager.DungeonMessageSignaller.Signal( new DungeonInteractableObjectDestroyedMessage( this ) );
		}

		#endregion

		#region interface

		public void RegisterInteraction( InteractionType a_Type, InteractionBase a_Class )
		{
			// Overwrites any earlier entry for the same type.
			m_InteractionList[(int)a_Type] = a_Class;
		}

		public InteractionBase FindInteraction( InteractionType a_Type )
		{
			// Null when no sibling registered this type.
			return m_InteractionList[(int)a_Type];
		}

		#endregion

		#region debug

		/// <summary>
		/// While the object is selected in the editor, draws unit rays along the world x, y and z
		/// axes in red, green and blue.
		/// </summary>
		private void OnDrawGizmosSelected()
		{
			Vector3 objectPosition = transform.position;

			Gizmos.color = Color.red;
			Gizmos.DrawRay( objectPosition, new Vector3( 1, 0, 0 ) );

			Gizmos.color = Color.green;
			Gizmos.DrawRay( objectPosition, new Vector3( 0, 1, 0 ) );

			Gizmos.color = Color.blue;
			Gizmos.DrawRay( objectPosition, new Vector3( 0, 0, 1 ) );
		}
		#endregion
	}
}
