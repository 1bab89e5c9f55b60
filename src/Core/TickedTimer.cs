/*
 * Accumulates elapsed time and calls a callback once for each whole interval that has passed,
 * carrying any remainder into the next Update.
 */
using UnityEngine;

namespace DalreDex.Core
{
    public class TickedTimer
    {
        public delegate void OnTickCallback();

        public float TickTimeInSeconds { get; private set; }
        public float CurrentTime { get; private set; }

        //Represents how "complete" this timer is. It's current time divided by its interval, clamped to [0.0f;1.0f]
        public float ProgressUnit
        {
            get
            {
                return Mathf.Min(1.0f, CurrentTime / TickTimeInSeconds);
            }
        }

        private OnTickCallback m_OnTick;

        public TickedTimer(OnTickCallback a_OnTick, float a_TickTimeInSeconds)
        {
            m_OnTick = a_OnTick;
            TickTimeInSeconds = a_TickTimeInSeconds;
        }

        public void Update(float a_DeltaTime)
        {
            CurrentTime += a_DeltaTime;
            // The comparison is strictly greater, so time exactly equal to the interval waits for
            // the next Update. With a 0.5 s interval, 0.2 + 0.9 = 1.1 fires and leaves 0.6, fires
            // again and leaves 0.1. TickTimeInSeconds must be above zero for this loop to end.
            while (CurrentTime > TickTimeInSeconds)
            {
                m_OnTick();
                CurrentTime -= TickTimeInSeconds;
            }
        }

        public void Reset()
        {
            CurrentTime = 0.0f;
        }
    }
}
