/*
 * A block that switches between two states. Frozen, it is at its frozen scale, on the walkable
 * layer and pushable; melted, it is at its melted scale, on the non-walkable layer and not
 * pushable. Freeze and Melt each start a coroutine that scales between the two sizes over
 * TimeForFreezeAnimation seconds. Only at the end of that coroutine does SetFrozenState commit the
 * flag, the sibling InteractionMove's IsInteractable, the final scale and the layer. Initialize
 * and save restore reapply the stored flag the same way.
 */
using System.Collections;
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Utility;
using UnityEngine;

namespace DalreDex.Dungeon.Interactable
{
	public class InteractionFrost : InteractionBase
	{
		public float TimeForFreezeAnimation
		{
			get { return m_TimeForFreezeAnimation; }
		}

		public bool IsFrozen
		{
			get { return m_IsFrozen; }
		}

		/// <summary>
		/// Not serialized; each frame's time is divided by it, so a value of 1 makes a full
		/// animation last about one second.
		/// </summary>
		private float m_TimeForFreezeAnimation = 1;

		[SerializeField]
		private bool m_IsFrozen = false;

		[SerializeField]
		private Vector3 m_FrozenScale = new Vector3( 1, 1, 1 );

		[SerializeField]
		private Vector3 m_MeltedScale = new Vector3( 0.1f, 0.1f, 0.1f );

		#region serialization

		protected override void SerializeData( DalreDex.Saving.SavableObjectSerializer a_Serializer )
		{
			base.SerializeData( a_Serializer );

			a_Serializer.Serialize( ref m_FrozenScale );
			// The melted scale is not saved; it keeps its inspector value.
			a_Serializer.Serialize( ref m_IsFrozen );
		}

		public override void OnSaveStateRestored()
		{
			base.OnSaveStateRestored();

			// The restored state is reapplied, frozen or melted, so scale, layer and pushability
			// follow it.
			SetFrozenState( m_IsFrozen );
		}

		#endregion

		#region unity override

		protected override void Initialize()
		{
			base.Initialize();

			var interactionMove = GetComponent<InteractionMove>();
			if( interactionMove != null )
			{
				// SetFrozenState below sets this again from the frozen flag, so moving is allowed
				// only while the block is frozen.
				interactionMove.IsInteractable = false;
			}

			SetFrozenState( m_IsFrozen );
		}

		#endregion

		#region Interactions

		public override void RegisterInteractions( InteractableObject a_Object )
		{
			// One component answers both types; the caller chooses Freeze or Melt.
			a_Object.RegisterInteraction( InteractionType.Frost, this );
			a_Object.RegisterInteraction( InteractionType.Melt, this );
		}
		#endregion

		#region Freezing

		public bool Freeze()
		{
			// IsFrozen changes only when the animation ends, so it still reads false while a
			// freeze is playing.
			if( !IsFrozen )
			{
				StartCoroutine( DoFreezeAnimationCoroutine() );
				return true;
			}
			return false;
		}

		protected IEnumerator DoFreezeAnimationCoroutine()
		{
			float freezeLerp = 0;
			bool isPlayingFreezeAnimation = true;
			while( isPlayingFreezeAnimation )
			{
				// At 60 frames per second with one second of animation, each frame adds about
				// 0.0167, so roughly 60 frames pass before the clamp at 1.
				freezeLerp += Time.deltaTime / m_TimeForFreezeAnimation;
				if( freezeLerp > 1 )
				{
					freezeLerp = 1;
					isPlayingFreezeAnimation = false;
				}

				transform.localScale = Vector3.Lerp( m_MeltedScale, m_FrozenScale, freezeLerp );
				yield return null;
			}

			SetFrozenState( true );

			yield return null;
		}

		#endregion

		#region Melting

		public bool Melt()
		{
			if( IsFrozen )
			{
				StartCoroutine( DoMeltAnimationCoroutine() );
				return true;
			}
			return false;
		}

		protected IEnumerator DoMeltAnimationCoroutine()
		{
			// Starts at the full frozen scale and counts down to the melted scale.
			float meltLerp = 1;
			bool isPlayingMeltAnimation = true;
			while( isPlayingMeltAnimation )
			{
				meltLerp -= Time.deltaTime / m_TimeForFreezeAnimation;
				if( meltLerp < 0 )
				{
					meltLerp = 0;
					isPlayingMeltAnimation = false;
				}

				transform.localScale = Vector3.Lerp( m_MeltedScale, m_FrozenScale, meltLerp );
				yield return null;
			}

			SetFrozenState( false );

			yield return null;
		}

		#endregion

		#region Helper functions

		private void SetFrozenState( bool a_NewIsFrozenState )
		{
			m_IsFrozen = a_NewIsFrozenState;

			var interactionMove = GetComponent<InteractionMove>();
			if( interactionMove != null )
			{
				interactionMove.IsInteractable = a_NewIsFrozenState;
			}

			if( a_NewIsFrozenState == true )
			{
				transform.localScale = m_FrozenScale;
			}
			else
			{
				transform.localScale = m_MeltedScale;
			}

			SetObjectWalkable( a_NewIsFrozenState );
		}

		private void SetObjectWalkable( bool a_State )
		{
			LayerManager layerManager = MonoSingleton<LayerManager>.GetInstance();
			// Frozen blocks take the walkable layer, melted ones the non-walkable layer.
			int layerId = a_State ? layerManager.WalkableLayerId : layerManager.NonWalkableLayerId;

			gameObject.layer = layerId;
			// Unlike SetLayerRecursively, this changes only the direct children; deeper
			// descendants keep their layer.
			foreach( Transform child in transform )
			{
				child.gameObject.layer = layerId;
			}
		}

		#endregion
	}
}
