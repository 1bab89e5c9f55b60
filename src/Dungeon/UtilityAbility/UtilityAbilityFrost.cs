/*
 * Frost ability: only objects whose frost interaction is not yet frozen are offered, the chosen
 * one is frozen as soon as it is selected, and casting ends once its freeze animation time has
 * passed. The timer is reset in OnStartedCasting because the manager keeps one instance per
 * ability across casts.
 */
using DalreDex.Dungeon.Interactable;
using DalreDex.InputSystem;
using DalreDex.StaticData;

namespace DalreDex.Dungeon.UtilityAbility
{
    [UtilityAbilityTypeAttribute( EUtilityAbilityType.Frost )]
    public class UtilityAbilityFrost : UtilityAbilityDungeonInteractionBase
    {
        private InteractionFrost    m_FrostInteraction;
        private float               m_FrostTimer;

        public UtilityAbilityFrost()
            : base( InteractionType.Frost )
        { }

        protected override bool CheckObjectForUseability( InteractableObject a_Object )
        {
            // Cast to InteractionFrost; the base filter has already required a Frost interaction
            // before this runs.
            InteractionFrost interaction = ( InteractionFrost ) a_Object.FindInteraction( InteractionType.Frost );

            return !interaction.IsFrozen;
        }
        protected override void OnObjectSelected( InteractableObject a_Object )
        {
            base.OnObjectSelected( a_Object );

            m_FrostInteraction = ( InteractionFrost ) m_SelectedObject.FindInteraction( InteractionType.Frost );

            m_FrostInteraction.Freeze();
        }
        protected override void OnStartedCasting()
        {
            base.OnStartedCasting();

            m_FrostTimer = 0;
        }

        #region [rgba(255, 0, 0, 0.2)] Specializations
        /// <summary>
        /// Nothing to handle, but the base HandleInput still consumes all input while the freeze
        /// plays.
        /// </summary>
        protected override void HandleAbilityInput( InputData a_InputData )
        {
            
        }
        protected override void UpdateCastAbility( float a_DeltaTime )
        {
            m_FrostTimer += a_DeltaTime;

            if ( m_FrostTimer > m_FrostInteraction.TimeForFreezeAnimation )
            {
                EndCasting();
            }
        }
        #endregion
    }
}
