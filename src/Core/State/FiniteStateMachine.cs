/*
 * Runs a set of states keyed by enum values, each with optional enter, update and leave callbacks.
 * States are registered with AddState. ChangeState moves between them by calling the old state's
 * leave callback and then the new state's enter callback, and UpdateCurrentState calls the current
 * state's update callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.Core.State
{
    public class FiniteStateMachine<ENUM_TYPE> where ENUM_TYPE : struct, IComparable, IConvertible, IFormattable
    {
        private class StateEntry
        {
            public ENUM_TYPE    m_State;
            public Action<ENUM_TYPE> m_OnEnterAction;
            public Action       m_OnUpdateAction;
            public Action       m_OnLeaveAction;
        }

        private StateEntry                  m_CurrentStateEntry       = null;
        private Dictionary<ENUM_TYPE, StateEntry>   m_StateDictionary   = new Dictionary<ENUM_TYPE, StateEntry>();

        public FiniteStateMachine()
        {
        }

        public void AddState(ENUM_TYPE a_State, Action<ENUM_TYPE> a_OnEnterAction, Action a_OnUpdateAction, Action a_OnLeaveAction)
        {
            StateEntry entry    = new StateEntry();
            entry.m_State       = a_State;
            entry.m_OnEnterAction = a_OnEnterAction;
            entry.m_OnUpdateAction = a_OnUpdateAction;
            entry.m_OnLeaveAction = a_OnLeaveAction;
            // Registering the same enum value twice throws ArgumentException from Dictionary.Add;
            // any of the callbacks may be null.
            m_StateDictionary.Add(a_State, entry);
        }

        public void ChangeState(ENUM_TYPE a_NewState)
        {
            StateEntry entry;
            if (m_StateDictionary.TryGetValue(a_NewState, out entry))
            {
                // On the first change there is no previous state, so the enter callback receives
                // default(ENUM_TYPE), the enum's zero value. This cannot be told apart from a real
                // state whose value is 0.
                ENUM_TYPE previousState = default(ENUM_TYPE);
                if (m_CurrentStateEntry != null)
                {
                    if (m_CurrentStateEntry.m_OnLeaveAction != null)
                    {
                        m_CurrentStateEntry.m_OnLeaveAction();
                    }

                    previousState = m_CurrentStateEntry.m_State;
                }

                // Changing to the current state is not skipped, so its leave and then enter
                // callbacks both run. The new entry becomes current before its enter callback
                // runs, so calling GetCurrentState inside that callback returns the new state.
                m_CurrentStateEntry = entry;
                if (entry.m_OnEnterAction != null)
                {
                    entry.m_OnEnterAction(previousState);
                }
            }
            else
            {
                Assert.Fail("Trying to change state to unknown state (" + a_NewState + ")");
            }
        }

        public void UpdateCurrentState()
        {
            Assert.Check(m_CurrentStateEntry != null, "Unable to update state, there is no active state");
            if (m_CurrentStateEntry.m_OnUpdateAction != null)
            {
                m_CurrentStateEntry.m_OnUpdateAction();
            }
        }

        public bool HasCurrentState()
        {
            return m_CurrentStateEntry != null;
        }

        /// <summary>
        /// Before the first ChangeState there is no current entry, and this throws
        /// NullReferenceException; check HasCurrentState first.
        /// </summary>
        public ENUM_TYPE GetCurrentState()
        {
            return m_CurrentStateEntry.m_State;
        }
    }
}
