/*
 * Runs a dungeon ability that targets a nearby interactable object through a per-frame state
 * machine. StartCasting records the caster, spends mana, pushes an input handler and claims
 * UtilityAbilityManager's casting slot; the manager's Update then calls UpdateCasting each frame.
 * The states gather objects in range, play a range animation, pick the object best aligned with
 * the caster's facing, and then hand control to the subclass through OnObjectSelected,
 * UpdateCastAbility and HandleAbilityInput. Subclasses finish by calling EndCasting, which only
 * marks the end; the next UpdateCasting releases the input handler, the effects and the manager's
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;

using DalreDex.InputSystem;
using DalreDex.Dungeon.Interactable;
using DalreDex.Dungeon.Particles;
using DalreDex.Core;
using DalreDex.Party;
using DalreDex.Utility;

namespace DalreDex.Dungeon.UtilityAbility
{
    public abstract class UtilityAbilityDungeonInteractionBase : UtilityAbilityBase
    {
        /// <summary>
        /// Steps run in declaration order, and the early states advance with ++, so reordering or
        /// inserting members changes which state follows StartCasting and CastingRangeAnimation.
        /// </summary>
        private enum ECastingState
        {
            Inactive,
            StartCasting,
            CastingRangeAnimation,
            GatherSelectableObjects,
            SelectingObject,
            CastingAbility,
            EndCasting
        }

        public UtilityAbilityDungeonInteractionBase( InteractionType a_InteractionType )
        {
            m_InteractionType = a_InteractionType;
        }

        public float AbilityRange
        {
            get
            {
                return m_AbilityRange;
            }
        }

        public InteractionType AbilityInteractionType
        {
            get
            {
                return m_InteractionType;
            }
        }

        public sealed override EUtilityAbilityGroup AbilityGroup
        {
            get
            {
                return EUtilityAbilityGroup.DungeonInteraction;
            }
        }

        /// <summary>
        /// Inactive has no case, so updating an idle ability does nothing.
        /// </summary>
        public override void UpdateCasting()
        {
            switch( m_CastingState )
            {
                case ECastingState.StartCasting: UpdateCastingStartCasting(); break;
                case ECastingState.CastingRangeAnimation: UpdateCastingRangeAnimation(); break;
                case ECastingState.GatherSelectableObjects: UpdateCastingGatherObjects(); break;
                case ECastingState.SelectingObject: UpdateCastingSelectObject(); break;
                case ECastingState.CastingAbility: UpdateCasting_CastingAbility(); break;
                case ECastingState.EndCasting: UpdateCastingEndCasting(); break;
            }
        }
        #region [rgba(0, 128, 0, 0.2)] Input
        /// <summary>
        /// Always reports the input as handled, so while this handler is on the stack input is
        /// consumed in every state, even those that ignore it; only CastingAbility passes it on to
        /// the subclass.
        /// </summary>
        public EInputHandled HandleInput( InputData a_InputData )
        {
            if ( m_CastingState == ECastingState.CastingAbility )
            {
                HandleAbilityInput( a_InputData );
            }

            return EInputHandled.Yes;
        }
        protected abstract void HandleAbilityInput( InputData a_InputData );
        #endregion

        #region [rgba(128, 0, 0, 0.2)] Casting State Handling
        public void StartCasting( Vector3 a_CasterPosition, Vector3 a_CasterForward, InteractableManager a_InteractableObjectManager, PartyMember a_SourceUnit )
        {
            m_CastingState = ECastingState.StartCasting;
            m_CastingRangeAnimationTimer = 0;

            // Paired with RemoveFromInputHandlerStack in EndCasting_Internal, which runs only
            // through the EndCasting state.
            InputManager.GetInstance().AddToInputHandlerStack( ref m_InputLink, HandleInput );

            // The manager asserts if another ability already holds the casting slot.
            UtilityAbilityManager.GetInstance().SetIsCastingAbility( this, true );

            // Prepare stuff
            m_CasterPosition = a_CasterPosition;
            m_CasterForwardVector = a_CasterForward;
            m_InteractableObjectManager = a_InteractableObjectManager;
            // Mana is spent before any target is looked for, so a cast that finds no object still
            // costs ManaCost.
            a_SourceUnit.Stats.ConsumeMana( ManaCost );

            // Cleared before OnStartedCasting so overrides never see the previous cast's target.
            m_SelectedObject = null;

            OnStartedCasting();
        }
        protected virtual void OnStartedCasting()
        { }

        /// <summary>
        /// Only marks the end; cleanup in UpdateCastingEndCasting happens on the next UpdateCasting
        /// call, so subclasses can call this from their own update or input handlers. The manager
        /// reference is dropped at once.
        /// </summary>
        public void EndCasting()
        {
            m_InteractableObjectManager = null;
            m_CastingState = ECastingState.EndCasting;
        }
        private void EndCasting_Internal()
        {
            InputManager.GetInstance().RemoveFromInputHandlerStack( ref m_InputLink );

            UtilityAbilityManager.GetInstance().SetIsCastingAbility( this, false );
        }
        #endregion
        #region [rgba(128, 0, 128, 0.2)] Casting Update State
        /// <summary>
        /// Runs on the first update only: candidates are filtered around the position captured in
        /// StartCasting, and the range ring is spawned at the caster's feet.
        /// </summary>
        private void UpdateCastingStartCasting()
        {
            m_InteractableList = GetInteractableObjectsWithInteraction( m_InteractionType, m_InteractableObjectManager );

            CreateRangeEffect( m_AbilityRange );

            ++m_CastingState; // Go to next step
        }
        /// <summary>
        /// Progress is clamped to 1 and reaches it early: with 0.45 s and the 1.25 multiplier the
        /// ring is full at 0.36 s, while the state advances only once the timer passes 0.45 s. At
        /// 0.2 s, progress is 0.2 / 0.45 * 1.25 ≈ 0.56.
        /// </summary>
        private void UpdateCastingRangeAnimation()
        {
            m_CastingRangeAnimationTimer += Time.deltaTime;
            m_RangeEffect.Update( Mathf.Min( 1, m_CastingRangeAnimationTimer / m_CastingRangeAnimationTime * m_CastingRangeAnimationUpdateMultiplier ) );

            if ( m_CastingRangeAnimationTimer > m_CastingRangeAnimationTime )
            {
                ++m_CastingState; // Go to next step
            }
        }
        /// <summary>
        /// The ring is removed whether or not a target exists. With candidates, the selection
        /// effect starts on the first entry and is moved to the chosen object by
        /// SelectObjectBasedOnForwardVector; with none, casting ends.
        /// </summary>
        private void UpdateCastingGatherObjects()
        {
            DestroyRangeEffect();

            if ( m_InteractableList.Count != 0 )
            {
                CreateSelectionEffect( m_InteractableList[0] );

                m_CastingState = ECastingState.SelectingObject;
            }
            else
            {
                EndCasting();
            }
        }
        /// <summary>
        /// Lasts one update: SelectObjectBasedOnForwardVector either switches to CastingAbility or
        /// calls EndCasting.
        /// </summary>
        private void UpdateCastingSelectObject()
        {
            SelectObjectBasedOnForwardVector( m_CasterPosition, m_CasterForwardVector );
        }
        private void UpdateCasting_CastingAbility()
        {
            UpdateCastAbility( Time.deltaTime );
        }
        protected abstract void UpdateCastAbility( float a_DeltaTime );
        /// <summary>
        /// Final step: returns to Inactive, removes the selection effect if one was made, pops the
        /// input handler and frees the manager's casting slot.
        /// </summary>
        private void UpdateCastingEndCasting()
        {
            m_CastingState = ECastingState.Inactive;

            DestroySelectionEffect();
            EndCasting_Internal();
        }
        #endregion
        /// <summary>
        /// Picks the candidate whose direction from the caster has the largest dot product with the
        /// forward vector, starting from the threshold, so only scores strictly above it count.
        /// Unlike the range filter, the direction keeps its height. With a unit forward vector, an
        /// object straight ahead scores about 1 and beats one 30° off (about 0.87); one 60° off
        /// (0.5) is never chosen.
        /// </summary>
        private void SelectObjectBasedOnForwardVector( Vector3 a_CasterPosition, Vector3 a_CasterForward )
        {
            InteractableObject bestCandidate = null;
            float bestCandidateDot = UtilityAbilityManager.AbilityCastSelectionDotWidth; // Take only stuff within a cone in front of player.

            foreach ( InteractableObject interactionObject in m_InteractableList )
            {
                Vector3 dirToObject = interactionObject.transform.position - a_CasterPosition;
                float dot = Vector3.Dot( dirToObject.normalized, a_CasterForward );

                if ( dot > bestCandidateDot )
                {
                    bestCandidate = interactionObject;
                    bestCandidateDot = dot;
                }
            }

            if ( bestCandidate != null )
            {
                // SelectObjectForAbility switches to CastingAbility, so the next UpdateCasting
                // runs the subclass's UpdateCastAbility.
                SelectObjectForAbility( bestCandidate );

                m_SelectionEffect.UpdateEffect( bestCandidate );
            }
            else
            {
                EndCasting();
            }
        }
        private void SelectObjectForAbility( InteractableObject a_Object )
        {
            // Assigned before OnObjectSelected so overrides can read m_SelectedObject.
            m_SelectedObject = a_Object;
            OnObjectSelected( a_Object );

            m_CastingState = ECastingState.CastingAbility;
        }
        protected virtual void OnObjectSelected( InteractableObject a_Object )
        { }
        /// <summary>
        /// Keeps objects that have an interaction of this ability's type marked interactable, lie
        /// within AbilityCastHeightMaxDifference vertically, sit strictly inside the range on the
        /// horizontal plane, and pass CheckObjectForUseability. Distances are compared squared.
        /// With range 3, an offset of (2, 0.5, 2) has height 0.5 ≤ 1 and flat distance² 8 &lt; 9,
        /// so it is kept; (2, 0, 3) gives 13 and is dropped.
        /// </summary>
        private List<InteractableObject> GetInteractableObjectsWithInteraction( InteractionType a_InteractionType, InteractableManager a_InteractableManager )
        {
            float rangeSqr = m_AbilityRange * m_AbilityRange;

            List<InteractableObject> allObjects = a_InteractableManager.GetInteractableObjectList();
            List<InteractableObject> filteredList = new List<InteractableObject>();
            foreach ( InteractableObject interactionObject in allObjects )
            {
                InteractionBase interaction = interactionObject.FindInteraction( m_InteractionType );

                if ( interaction != null && interaction.IsInteractable )
                {
                    Vector3 dirPlayerToObj = interactionObject.transform.position - m_CasterPosition;

                    if ( Mathf.Abs( dirPlayerToObj.y ) <= UtilityAbilityManager.AbilityCastHeightMaxDifference )
                    {
                        dirPlayerToObj.y = 0;

                        float distSqr = dirPlayerToObj.sqrMagnitude;

                        if ( distSqr < rangeSqr && CheckObjectForUseability( interactionObject ) )
                        {
                            filteredList.Add( interactionObject );
                        }
                    }
                }
            }

            return filteredList;
        }
        /// <summary>
        /// Subclass hook to exclude objects by their current state; the base accepts every object
        /// that passed the type, height and range checks.
        /// </summary>
        protected virtual bool CheckObjectForUseability( InteractableObject a_Object )
        {
            return true;
        }

        #region [rgba(255, 255, 0, 0.05)] Utility Ability Effect

        private void CreateSelectionEffect( InteractableObject a_SelectedObject )
        {
            m_SelectionEffect = new UtilityAbilitySelectionEffect( a_SelectedObject );
        }
        private void CreateRangeEffect( float a_Range )
        {
            // The ring sits on the ground hit below the caster, lifted 0.01 units, and faces the
            // caster's forward vector.
            RaycastHit groundPositionHit = WorldUtilities.GetGroundPosition( m_CasterPosition );

            m_RangeEffect = new UtilityAbilityRangeEffect( groundPositionHit.point + Vector3.up * .01f, m_CasterForwardVector, a_Range );
        }


        /// <summary>
        /// The null checks let these run when the effect was never created, for example when
        /// casting ends without candidates.
        /// </summary>
        private void DestroySelectionEffect()
        {
            if ( m_SelectionEffect != null )
            {
                m_SelectionEffect.DestroyEffect();
                m_SelectionEffect = null;
            }
        }
        private void DestroyRangeEffect()
        {
            if ( m_RangeEffect != null )
            {
                m_RangeEffect.DestroyEffect();
                m_RangeEffect = null;
            }
        }

        #endregion

        /// <summary>
        /// CastRange sets the radius used for both the candidate filter and the range ring's scale.
        /// </summary>
        public override void LoadFromStaticData( StaticData.UtilityAbilityData a_Data )
        {
            base.LoadFromStaticData( a_Data );

            m_AbilityRange = a_Data.Attributes.GetValue<float>( EUtilityAbilityAttribute.CastRange );
        }

        #region [rgba(0, 0, 255, 0.2)] Member Variables
        private Vector3 m_CasterPosition = new Vector3( 0, 0, 0 );
        private Vector3 m_CasterForwardVector = Vector3.zero;

        private float m_AbilityRange = 0;
        private InputLink m_InputLink = new InputLink();
        private List<InteractableObject> m_InteractableList = new List<InteractableObject>();
        private InteractionType m_InteractionType;
        private InteractableManager m_InteractableObjectManager = null;
        /// <summary>
        /// Protected so subclasses can read the chosen object; null until a selection is made.
        /// </summary>
        protected InteractableObject m_SelectedObject = null;

        private ECastingState m_CastingState = ECastingState.Inactive;
        private UtilityAbilitySelectionEffect m_SelectionEffect = null;
        private UtilityAbilityRangeEffect m_RangeEffect = null;

        private float m_CastingRangeAnimationTimer = 0;
        /// <summary>
        /// Duration of the range animation state in seconds; the multiplier makes the ring finish
        /// filling before the state ends.
        /// </summary>
        private float m_CastingRangeAnimationTime = 0.45f;
        private float m_CastingRangeAnimationUpdateMultiplier = 1.25f;
        #endregion
    }
}
