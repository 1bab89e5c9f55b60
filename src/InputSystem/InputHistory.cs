/*
 * Keeps a short rolling record of input for time-based queries. Each Capture call samples the
 * pointer and every registered axis into an entry stamped with real time since startup, keeps the
 * previous entry aside and drops entries older than the window given at construction. The pointer
 * delta between the last two captures answers HasPointerMoved.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DalreDex.InputSystem
{
    public class InputHistory
    {
        public class InputHistoryEntry
        {
            public InputHistoryEntry(float a_TimeCaptured, AxisState[] a_AxisStates)
            {
                TimeCaptured = a_TimeCaptured;
                AxisStates = a_AxisStates;
            }

            public float TimeCaptured { get; private set; }
            public AxisState[] AxisStates { get; private set; }
        }

        public class AxisState
        {
            public AxisState(string a_UnityAxisName, float a_Value)
            {
                UnityAxisName = a_UnityAxisName;
                Value = a_Value;
            }

            public string UnityAxisName { get; private set; }
            public float Value { get; private set; }
        }

        /// <summary>
        /// Entries captured at or before now minus this many seconds are removed on each Capture.
        /// </summary>
        private float m_SecondsOfHistoryToKeep;
        private List<InputHistoryEntry> m_HistoryList = new List<InputHistoryEntry>();
        /// <summary>
        /// Placeholders with time 0 and no axes, so GetLastHistoryEntry returns an entry even
        /// before two captures have run.
        /// </summary>
        private InputHistoryEntry m_CurrentHistoryItem = new InputHistoryEntry(0f, new AxisState[0]);
        private InputHistoryEntry m_LastHistoryItem = new InputHistoryEntry(0f, new AxisState[0]);
        private Vector2 m_DeltaPointerPosition;
        private Vector2 m_PointerPosition;

        private List<string> m_AxisNamesToCapture = new List<string>();


        public InputHistory(float a_SecondsOfHistoryToKeep)
        {
            m_SecondsOfHistoryToKeep = a_SecondsOfHistoryToKeep;
        }

        public void RegisterAxis(string a_AxisName)
        {
            m_AxisNamesToCapture.Add(a_AxisName);
        }

        public void Capture()
        {
            // Capture pointer system
            CapturePointer();

            // Capture axis systems
            int axisNameCount = m_AxisNamesToCapture.Count;
            // One slot per registered axis in registration order; with none registered the entry
            // holds an empty array.
            AxisState[] axisState = new AxisState[m_AxisNamesToCapture.Count];
            for (int i = 0; i < axisNameCount; i++)
            {
                axisState[i] = new AxisState(m_AxisNamesToCapture[i], Input.GetAxisRaw(m_AxisNamesToCapture[i]));
            }
            // The entry being replaced becomes the last one, so GetLastHistoryEntry yields the
            // previous capture, not this one.
            m_LastHistoryItem = m_CurrentHistoryItem;
            m_CurrentHistoryItem = new InputHistoryEntry(Time.realtimeSinceStartup, axisState);

            m_HistoryList.Add(m_CurrentHistoryItem);

            CleanupOldHistory();
        }

        private void CapturePointer()
        {
            Vector2 screenPosXY = new Vector2(Input.mousePosition.x, Input.mousePosition.y );
            // Delta is previous minus current: moving from (100, 50) to (110, 50) gives (-10, 0).
            // The first capture compares against (0, 0), so it reports movement unless the mouse
            // sits at the origin.
            m_DeltaPointerPosition = m_PointerPosition - screenPosXY;
            m_PointerPosition = screenPosXY;
        }

        /// <summary>
        /// Both arguments are ages in seconds, start being the older bound, and both bounds are
        /// inclusive: GetHistory(0.5f, 0f) returns the last half second, while a start smaller than
        /// the end returns an empty list.
        /// </summary>
        public List<InputHistoryEntry> GetHistory(float a_StartSecondsAgo, float a_EndSecondsAgo)
        {
            float startTime = Time.realtimeSinceStartup - a_StartSecondsAgo;
            float endTime = Time.realtimeSinceStartup - a_EndSecondsAgo;
            return m_HistoryList.FindAll(obj => obj.TimeCaptured >= startTime && obj.TimeCaptured <= endTime);
        }

        public InputHistoryEntry GetLastHistoryEntry()
        {
            return m_LastHistoryItem;
        }

        private void CleanupOldHistory()
        {
            float lastHistoryItemAllowedTime = Time.realtimeSinceStartup - m_SecondsOfHistoryToKeep;
            m_HistoryList.RemoveAll(obj => obj.TimeCaptured <= lastHistoryItemAllowedTime);
        }

        public bool HasPointerMoved()
        {
            if (m_DeltaPointerPosition.x != 0.0f || m_DeltaPointerPosition.y != 0.0f)
            {
                return true;
            }

            return false;
        }
    }
}
