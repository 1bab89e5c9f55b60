/*
 * Move ability: after the base picks an object, the player pushes it one grid step with a
 * direction input or cancels. UpdateCastAbility then waits for the object's MoveTimeSeconds before
 * ending the cast, so each cast moves at most one step. Input and update share the sub-state, and
 * HandleAbilityInput acts only in SelectMoveDirection.
 */
using DalreDex.Core;
using DalreDex.Dungeon.Interactable;
using DalreDex.InputSystem;
using DalreDex.StaticData;

namespace DalreDex.Dungeon.UtilityAbility
{
    [UtilityAbilityTypeAttribute( EUtilityAbilityType.Move )]
    public class UtilityAbilityMove : UtilityAbilityDungeonInteractionBase
    {
        private enum SubState
        {
            Setup,
            SelectMoveDirection,
            WaitForMove,
            End,
        }

        public UtilityAbilityMove()
            : base( InteractionType.Move )
        { }

        protected override void OnStartedCasting()
        {
            base.OnStartedCasting();

            // Both are reset per cast because the same ability instance serves every cast.
            m_MoveTimer = 0;
            m_SubState = SubState.SelectMoveDirection;
        }
        protected override void OnObjectSelected( InteractableObject a_Object )
        {
            base.OnObjectSelected( a_Object );

            m_MoveInteraction = ( InteractionMove ) m_SelectedObject.FindInteraction( InteractionType.Move );
        }

        #region [rgba(255, 0, 0, 0.2)] Specializations
        /// <summary>
        /// Only the first matching event in the order Left, Right, Up, Down, Cancel is used. Left
        /// and Right change grid X by -1 and +1; Up and Down change grid Y by +1 and -1. The state
        /// moves to WaitForMove only when Move reports success, so a refused push leaves the player
        /// choosing again.
        /// </summary>
        protected override void HandleAbilityInput( InputData a_InputData )
        {
            if ( m_SubState == SubState.SelectMoveDirection )
            {
                bool moved = false;

                if ( a_InputData.HasInputEvent( EInputEvent.Left ) )
                {
                    moved = MoveObject( m_MoveInteraction, -1, 0 );
                }
                else if ( a_InputData.HasInputEvent( EInputEvent.Right ) )
                {
                    moved = MoveObject( m_MoveInteraction, 1, 0 );
                }
                else if ( a_InputData.HasInputEvent( EInputEvent.Up ) )
                {
                    moved = MoveObject( m_MoveInteraction, 0, 1 );
                }
                else if ( a_InputData.HasInputEvent( EInputEvent.Down ) )
                {
                    moved = MoveObject( m_MoveInteraction, 0, -1 );
                }
                else if ( a_InputData.HasInputEvent( EInputEvent.Cancel ) )
                {
                    // Cancel ends without moving; EndCasting is called on the next update.
                    m_SubState = SubState.End;
                }

                if ( moved )
                {
                    m_SubState = SubState.WaitForMove;
                }
            }
        }

        /// <summary>
        /// End calls EndCasting, whose cleanup happens on the base's following update.
        /// </summary>
        protected override void UpdateCastAbility( float a_DeltaTime )
        {
            switch ( m_SubState )
            {
                case SubState.SelectMoveDirection: break;
                case SubState.WaitForMove:
                    {
                        m_MoveTimer += a_DeltaTime;

                        // For example, with MoveTimeSeconds 0.5 the cast ends on the first update
                        // after more than 0.5 s has accumulated.
                        if ( m_MoveTimer > m_MoveInteraction.MoveTimeSeconds )
                        {
                            m_SubState = SubState.End;
                        }
                    } break;
                case SubState.End: 
                    {
                        EndCasting();
                    }break;
                default: Assert.Fail( "Interaction move unknown substate " + m_SubState ); break;
            }
        }
        #endregion

        private bool MoveObject( InteractionMove a_Move, int a_DeltaGridX, int a_DeltaGridY )
        {
            return a_Move.Move( a_DeltaGridX, a_DeltaGridY );
        }

        SubState m_SubState;
        float m_MoveTimer;
        InteractionMove  m_MoveInteraction;
    }
}
