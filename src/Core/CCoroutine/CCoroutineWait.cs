/*
 * A wait that a CCoroutine can yield as a nested enumerator: each MoveNext adds the frame's
 * deltaTime and returns true until the accumulated time reaches the target.
 */
using System.Collections;
using UnityEngine;

namespace DalreDex.Core.CCoroutine {
    public class CCoroutineWait : IEnumerator {
        private float m_WaitTimeInSeconds;
        private float m_TimeWaited;

        public CCoroutineWait(float a_NumberOfSeconds) {
            m_WaitTimeInSeconds = a_NumberOfSeconds;
        }

        public object Current { get { return m_TimeWaited; } }
            
        public bool MoveNext() {
            m_TimeWaited += Time.deltaTime;
            // Example: with 0.5 seconds and 0.2-second frames, the calls return true, true, then
            // false at 0.6.
            return m_TimeWaited < m_WaitTimeInSeconds; 
        }

        public void Reset() {
            m_TimeWaited = 0;
        }
    }
}
