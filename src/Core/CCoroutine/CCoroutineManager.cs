using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.Core.CCoroutine {
    /// <summary>
    /// Drives every CCoroutine once per Update; exactly one instance must be in the scene for
    /// GetInstance to find it.
    /// </summary>
    public class CCoroutineManager : MonoSingleton<CCoroutineManager> {
        private List<CCoroutine> m_PendingCoroutineList = new List<CCoroutine>();
        private List<CCoroutine> m_AliveCoroutineList = new List<CCoroutine>();
        private List<CCoroutine> m_DeadCoroutineList = new List<CCoroutine>();

        public CCoroutineManager() {
        }

        private void Update() {
            UpdateCoroutines();
        }

        public void UpdateCoroutines() {
            // Register and new routines that where added during last run
            for(int iRoutineIndex = 0; iRoutineIndex < m_PendingCoroutineList.Count; ++iRoutineIndex) {
                CCoroutine pendingRoutine = m_PendingCoroutineList[iRoutineIndex];
                m_AliveCoroutineList.Add(pendingRoutine);
            }
            m_PendingCoroutineList.Clear();

            // Call move next on all the coroutines
            for(int iRoutineIndex = 0; iRoutineIndex < m_AliveCoroutineList.Count; ++iRoutineIndex) {
                CCoroutine currentRoutines = m_AliveCoroutineList[iRoutineIndex];
                // Routines waiting on a nested child or already stopped are skipped but stay in
                // the list until the cleanup below.
                if (currentRoutines.IsRunning) {
                    currentRoutines.MoveNext();
                }
            }

            // Cleanup any coroutines that are dead
            for(int iDeadRoutineIndex = 0; iDeadRoutineIndex < m_DeadCoroutineList.Count; ++iDeadRoutineIndex) {
                CCoroutine deadRoutine = m_DeadCoroutineList[iDeadRoutineIndex];
                m_AliveCoroutineList.Remove(deadRoutine);
            }
            m_DeadCoroutineList.Clear();
        }

        // Called by CCoroutine to register an additional coroutine
        public void RegisterCoroutine(CCoroutine a_Coroutine) {
            // Put into pending list so that it is registered as a running coroutine during the next
            // run
            m_PendingCoroutineList.Add(a_Coroutine);
        }

        public void UnRegisterCoroutine(CCoroutine a_Coroutine) {
            // Put into the dead coroutine list to be  cleaned up during next run
            m_DeadCoroutineList.Add(a_Coroutine);
        }

    }
}
