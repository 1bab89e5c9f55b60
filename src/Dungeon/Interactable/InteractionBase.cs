/*
 * Common base for interaction components that sit beside an InteractableObject, which
 * RequireComponent adds if it is missing. It keeps a saved on/off flag and gives subclasses empty
 * collision hooks to override. Each subclass must claim its interaction types in
 * RegisterInteractions.
 */
using DalreDex.Core.Serialization;
using DalreDex.Saving;
using UnityEngine;

namespace DalreDex.Dungeon.Interactable
{
	[RequireComponent( typeof( InteractableObject ) )]
	public abstract class InteractionBase : DungeonObjectComponent
	{
		public bool IsInteractable
		{
			get { return m_IsInteractable; }
			set { m_IsInteractable = value; }
		}

		[SerializeField]
		private bool m_IsInteractable = true;

		#region serialization

		protected override void SerializeData( SavableObjectSerializer a_Serializer )
		{
			// Only the flag is saved here; subclasses call this first and then append their own
			// fields.
			a_Serializer.Serialize( ref m_IsInteractable );
		}

		#endregion

		#region unity override 

		protected virtual void OnCollisionEnter( Collision a_Collision )
		{
		}

		protected virtual void OnCollisionStay( Collision a_Collision )
		{
		}
		#endregion

		#region interface

		/// overwrite this method and call interactableObjectParent.RegisterInteraction( Type, Class )
		/// to register interactions of this class
		public abstract void RegisterInteractions( InteractableObject a_Object );

		protected void SetLayerRecursively( GameObject a_RootObject, int a_LayerID )
		{
			// Walks the whole hierarchy depth-first, so every descendant ends on the root's layer.
			a_RootObject.layer = a_LayerID;
			foreach( Transform child in a_RootObject.transform )
			{
				SetLayerRecursively( child.gameObject, a_LayerID );
			}
		}
		#endregion
	}
}
