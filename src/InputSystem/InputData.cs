/*
 * Collects one frame's input: button events in the order sources add them, axis values, and the
 * pointer position with a moved flag. Lookups are linear searches and duplicate events are kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#pragma warning disable

namespace DalreDex.InputSystem
{
    public class InputData
    {
        private List<ButtonEvent> m_EventList = new List<ButtonEvent>();
        private List<InputAxisData> m_AxisDataList = new List<InputAxisData>();

        public bool PointerMoved { get; private set; }
        public Vector2 PointerPosition { get; private set; }

        public void AddInputEvent(ButtonEvent a_Event)
        {
            m_EventList.Add(a_Event);
        }

        public bool HasInputEvent(EInputEvent a_InputEvent)
        {
            // An event added twice reads as true once here but counts twice in
            // GetButtonEventCount.
            ButtonEvent matchingEvent = m_EventList.Find(obj => obj.Button == a_InputEvent);
            if(matchingEvent == null)
            {
                return false;
            }

            return true;
        }

        public int GetButtonEventCount()
        {
            return m_EventList.Count;
        }

        public void AddAxisValue(InputAxisData a_Data)
        {
            m_AxisDataList.Add(a_Data);
        }

        /// <summary>
        /// First match wins if an axis was added more than once; an axis never added throws rather
        /// than returning zero.
        /// </summary>
        public float GetAxisValue(EAxis a_Axis)
        {
            InputAxisData matchingAxis = m_AxisDataList.Find(obj => obj.Axis == a_Axis);
            if(matchingAxis == null)
            {
                throw new System.ArgumentException("Could not find axis with name '" + a_Axis.ToString() + "'");
            }

            return matchingAxis.AxisValue;
        }

        public void SetMouseData(Vector2 a_CursorPosition, bool a_CursorMoved)
        {
            PointerPosition = a_CursorPosition;
            PointerMoved = a_CursorMoved;
        }
    }
}
