using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.Core.CCoroutine {
    // Custom coroutine type to allow finer grain control over how coroutine operates and 
    // what is allowed
    public class CCoroutine {
        /// <summary>
        /// Initializing and Paused are never assigned; only Running,
        /// WaitingForNested and Stopped occur.
        /// </summary>
        private enum CoroutineState {
            Initializing,
            Running,
            Paused,
            WaitingForNested,
            Stopped
        }
        
        private IEnumerator  m_Function;
        private CCoroutine   m_ParentRoutine;
        private CCoroutine   m_RunningNestedRoutine;
        private CoroutineState m_CurrentState;

        public bool IsRunning { get { return m_CurrentState == CoroutineState.Running; } }
        public bool IsStopped { get { return m_CurrentState == CoroutineState.Stopped; } }

        public CCoroutine(IEnumerator a_Function) {
            m_Function = a_Function;
            // Registration only queues the routine; its first MoveNext runs on the manager's next
            // update, not in the frame it was made.
            CCoroutineManager.GetInstance().RegisterCoroutine(this);
            m_CurrentState = CoroutineState.Running;                     
        }

        /// <summary>
        /// Calls the public constructor first, so a nested routine is registered with the manager
        /// exactly like a top level one.
        /// </summary>
        private CCoroutine(IEnumerator a_Function, CCoroutine a_Parent): this(a_Function) {
            m_ParentRoutine = a_Parent;
        }

        public void MoveNext() {
            Assert.Check(
                m_CurrentState == CoroutineState.Running,
                "Trying to update a coroutine that is not running");

            // If the function finished running then mark this coroutine as finished
            if (! m_Function.MoveNext()) {
                StopCoroutine();
                return;
            }

            // Dealing with the yield value
            object currentYieldValue = m_Function.Current;
            // A null yield means wait one frame, as with Unity coroutines.
            if (currentYieldValue == null) {
                return;
            }

            // If we are yield to another CCoroutine as a nested coroutine start that running new sub 
            // coroutine
            IEnumerator iteratedObject = currentYieldValue as IEnumerator;
            // The parent stops advancing until the nested routine finishes and calls
            // NotifyNestedRoutineFinished. CCoroutineWait is an IEnumerator, so yielding one runs
            // it as a nested routine.
            if(iteratedObject != null) {
                Debug.Log("Starting nested routine");
                StartNestedCoroutine(iteratedObject);
                return;
            }

            // Yielding to unity coroutine objects not supported for now. Assert that type is not 
            // derived from yield instruction
            bool isYieldToUnityCoroutine = currentYieldValue.GetType().IsSubclassOf(typeof(YieldInstruction));
            // Other yield values are ignored and the routine resumes on the next frame;
            // YieldInstruction values are logged as unsupported.
            Assert.Check(
                !isYieldToUnityCoroutine,
                "Yielding to unity native coroutine is not supported in the custom CCoroutine class "
            );
        }

        public void StopCoroutine() {
            Assert.Check(
                m_CurrentState != CoroutineState.Stopped,
                "Unable to stop a coroutine that is already stopped");

            // Set before the nested stop so that the child's parent notification does not
            // overwrite this Stopped state with Running.
            m_CurrentState = CoroutineState.Stopped;

            // Mark any nested coroutines as being stopped too if they are running
            if(m_RunningNestedRoutine != null) {
                // Stopping the child calls NotifyNestedRoutineFinished on this routine, which
                // asserts WaitingForNested and logs an error because the state is already Stopped.
                m_RunningNestedRoutine.StopCoroutine();                
            }
            // remove from schedule
            CCoroutineManager.GetInstance().UnRegisterCoroutine(this);

            // Notify parent we are stopped if we are nested. If not just stop.
            if(m_ParentRoutine != null) {
                // Lets the parent resume; the parent's next MoveNext happens on a later manager
                // update, not in this frame.
                m_ParentRoutine.NotifyNestedRoutineFinished();
            }
        }

        private void StartNestedCoroutine(IEnumerator a_Enumerator) {
            m_RunningNestedRoutine = new CCoroutine(a_Enumerator, this);
            m_CurrentState = CoroutineState.WaitingForNested;
        }

        private void NotifyNestedRoutineFinished() {
            Assert.Check(
                        m_CurrentState == CoroutineState.WaitingForNested, 
                        "Nested routine is finished but coroutine was not waiting for nested");
            // Start updating self again
            if (m_CurrentState != CoroutineState.Stopped) {
                m_CurrentState = CoroutineState.Running;
            }
            m_RunningNestedRoutine = null;
        }
    }
}
