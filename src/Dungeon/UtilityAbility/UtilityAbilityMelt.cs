/*
 * Melt ability, the counterpart of frost: only objects whose interaction reports IsFrozen are
 * offered, the chosen one is melted at once, and casting ends after the interaction's
 * TimeForFreezeAnimation. The Melt interaction is read as an InteractionFrost, the same class the
 * frost ability uses.
 */
using DalreDex.Dungeon.Interactable;
using DalreDex.InputSystem;
using DalreDex.StaticData;

namespace DalreDex.Dungeon.UtilityAbility
{
    [UtilityAbilityType( EUtilityAbilityType.Melt )]
    public class UtilityAbilityMelt : UtilityAbilityDungeonInteractionBase
    {
        private InteractionFrost    m_MeltInteraction;
        private float               m_MeltTimer;

        public UtilityAbilityMelt()
            : base( InteractionType.Melt )
        { }

        protected override void OnObjectSelected( InteractableObject a_Object )
        {
            base.OnObjectSelected( a_Object );

            m_MeltInteraction = (InteractionFrost) m_SelectedObject.FindInteraction( InteractionType.Melt );

            m_MeltInteraction.Melt();
        }
        protected override void OnStartedCasting()
        {
            base.OnStartedCasting();

            m_MeltTimer = 0;
        }
        protected override bool CheckObjectForUseability( InteractableObject a_Object )
        {
            InteractionFrost interaction = (InteractionFrost) a_Object.FindInteraction( InteractionType.Melt );

            return interaction.IsFrozen;
        }

        /// <summary>
        /// Empty, but the base still consumes input while the melt plays.
        /// </summary>
        protected override void HandleAbilityInput( InputData a_InputData )
        {
        }
        protected override void UpdateCastAbility( float a_DeltaTime )
        {
            m_MeltTimer += a_DeltaTime;

            if ( m_MeltTimer > m_MeltInteraction.TimeForFreezeAnimation )
            {
                EndCasting();
            }
        }
    }
}
