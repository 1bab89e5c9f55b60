/*
 * Abstract base for game states that holds the state's type and an active flag. ActivateGameState
 * and DeactivateGameState flip the flag and call the protected hooks only on a real change, so
 * repeated calls are ignored. The enter, update and leave methods are public virtuals with no flag
 * check, left for derived states to override.
 */
using DalreDex.Core;

namespace DalreDex.GameState
{
    public abstract class GameStateBase
    {
        private EGameStateType m_GameStateType;
        private bool m_GameStateIsActive = false;    

        public GameStateBase( EGameStateType a_Type )
        {
            m_GameStateType = a_Type;
        }

        public EGameStateType GameStateType
        {
            get { return m_GameStateType; }
        }

        public bool GameStateIsActive
        {
            get { return m_GameStateIsActive; }
        }


        public void ActivateGameState( EGameStateType a_PreviousGameState )
        {
            if( !m_GameStateIsActive )
            {
                // The flag is set before the hook runs, so the hook already sees GameStateIsActive
                // as true.
                m_GameStateIsActive = true;
                OnActivateGameState( a_PreviousGameState );
            }
        }

        public void DeactivateGameState()
        {
            if( m_GameStateIsActive )
            {
                m_GameStateIsActive = false;
                OnDisableGameState();
            }
        }


        protected virtual void OnActivateGameState( EGameStateType a_PreviousGameState )
        {
        }

        protected virtual void OnDisableGameState()
        {
        }


        public virtual void OnEnterGameState( GameStateBase a_PreviousGameState )
        {
        }

        public virtual void UpdateGameState()
        {
        }

        public virtual void OnLeaveGameState()
        {
        }
    }

}
