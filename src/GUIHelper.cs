using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DalreDex
{
    /// <summary>
    /// Tracks the size of nested GUI groups so layout code can size itself to the innermost group.
    /// </summary>
    public class GUIHelper
    {
        public static Vector2 guiAreaSize { get { return GetGUIAreaSize(); } }
        public static float guiAreaWidth { get { return GetGUIAreaSize().x; } }
        public static float guiAreaHeight { get { return GetGUIAreaSize().y; } }

        /// <summary>
        /// Only width and height are stored, because group offsets don't affect the available size.
        /// </summary>
        static Stack<GUIStackEntry> ms_StackList = new Stack<GUIStackEntry>();

        class GUIStackEntry
        {
            public Vector2 m_GUISize;
        }

        static void PushRect(Rect a_Rect)
        {
            GUIStackEntry entry = new GUIStackEntry();
            entry.m_GUISize = new Vector2(a_Rect.width, a_Rect.height);
            ms_StackList.Push(entry);
        }

        static void PopRect()
        {
            ms_StackList.Pop();
        }

        public static Vector2 GetGUIAreaSize()
        {
            if(ms_StackList.Count == 0)
            {
                // Outside any group the whole screen is the area.
                return new Vector2(Screen.width, Screen.height);
            }
            return ms_StackList.Peek().m_GUISize;
        }

        public static void BeginGroup(Rect a_Rect)
        {
            GUI.BeginGroup(a_Rect);
            PushRect(a_Rect);
        }

        public static void BeginGroup(Rect a_Rect, GUIStyle a_Style)
        {
            GUI.BeginGroup(a_Rect, a_Style);
            PushRect(a_Rect);
        }

        public static void EndGroup()
        {
            // BeginGroup and EndGroup must be paired. An extra EndGroup pops an empty stack and
            // throws InvalidOperationException.
            PopRect();
            GUI.EndGroup();
        }
    }
}
