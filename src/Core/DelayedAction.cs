/*
 * Runs a callback once after enough time has been fed in through Update; Reset rearms it for
 * another run with the same delay.
 */
using UnityEngine;

namespace DalreDex.Core {
    public class DelayedAction {
        public delegate void OnDelayFinished();
        // ====================================================================================================================
        private OnDelayFinished m_Action;
        private bool m_ActionTriggered;
        // ====================================================================================================================

        public float DelayTime { get; private set; }
        public float CurrentTime { get; private set; }
        /// <summary>
        /// With a zero DelayTime the division gives NaN at time zero and infinity afterwards.
        /// </summary>
        public float CurrentDelayUnit { get { return CurrentTime / DelayTime; } }

        public DelayedAction(OnDelayFinished a_Action, float a_DelayTime) {
            m_Action = a_Action;
            DelayTime = a_DelayTime;

            Reset();
        }

        public void Update(float a_DeltaTime) {
            // After the action fires, time stops accumulating until Reset.
            if (m_ActionTriggered == false) {
                CurrentTime += a_DeltaTime;
                // The comparison is strictly greater: with a delay of 1.0 and steps of 0.5, the
                // time is 1.0 after the second update, so the action fires on the third update at
                // 1.5.
                if (CurrentTime > DelayTime) {
                    m_Action();
                    m_ActionTriggered = true;
                }
            }
        }

        public void Reset() {
            m_ActionTriggered = false;
            CurrentTime = 0.0f;
        }
    }
}
