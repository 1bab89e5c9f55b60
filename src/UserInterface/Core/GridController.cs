/*
 * Keeps a sparse map from integer grid cells to UI event handlers, with one cell marked as the
 * current selection, and moves that selection by direction or to a given cell. Each entry may
 * carry a callback that gets true when its cell becomes selected and false when it loses the
 * selection or is added while another cell already holds it. Added objects are also attached as
 * children, and removal detaches them. The directional handlers mark the input event handled only
 * when the move lands on an occupied cell, so moves off the edge or into gaps leave it unhandled.
 */
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.UserInterface.Events;

namespace DalreDex.UserInterface.Core
{
    public class GridController : UIEventHandler
    {
        public delegate void OnSelectedDelegate(bool a_Selected);


        private class GridEntry
        {
            public UIEventHandler m_Object;
            public OnSelectedDelegate m_SelectedDelegate;

            public GridEntry()
            {
            }

            public void Select(bool a_Selected)
            {
                if (m_SelectedDelegate != null)
                {
                    m_SelectedDelegate(a_Selected);
                }
            }
        };

        private Dictionary<IVector2, GridEntry> m_GridDictionary = new Dictionary<IVector2, GridEntry>();


        /// <summary>
        /// Only AddToGrid on an empty grid and a successful SelectAt change this; removing or
        /// clearing entries leaves it pointing at its old cell.
        /// </summary>
        private IVector2 m_CurrentSelectedPosition = new IVector2();


        public void AddToGrid(int a_GridX, int a_GridY, UIEventHandler a_Object, OnSelectedDelegate a_SelectedDelegate)
        {
            IVector2 gridPos = new IVector2(a_GridX, a_GridY);
            Assert.Check(!m_GridDictionary.ContainsKey(gridPos), "An object already exists at position " + a_GridX + " " + a_GridY);
            GridEntry newEntry = new GridEntry();
            newEntry.m_Object = a_Object;
            newEntry.m_SelectedDelegate = a_SelectedDelegate;

            // The first entry put into an empty grid becomes the selection, and this happens again
            // after ClearGrid.
            if (m_GridDictionary.Count == 0)
            {
                m_CurrentSelectedPosition = new IVector2(a_GridX, a_GridY);
                newEntry.Select(true);
            }
            else
            {
                newEntry.Select(false);
            }

            m_GridDictionary.Add(gridPos, newEntry);

            AddChild(a_Object);
        }

        public void RemoveFromGrid(int a_GridX, int a_GridY)
        {
            IVector2 position = new IVector2(a_GridX, a_GridY);
            GridEntry entry = FindEntryAtPosition(position);
            Assert.Check(entry != null, "Could not remove from grid. Grid position " + a_GridX + " " + a_GridY + " is empty!");
            RemoveChild(entry.m_Object);
            m_GridDictionary.Remove(position);
        }

        public void ClearGrid()
        {
            foreach (KeyValuePair<IVector2, GridEntry> entry in m_GridDictionary)
            {
                RemoveChild(entry.Value.m_Object);
            }
            m_GridDictionary.Clear();
        }

        public void SelectDown(UIInputEventBase a_Event)
        {
            // Down is +1 on y and up is -1, so rows grow downwards; from (2,1), SelectDown tries
            // (2,2).
            a_Event.EventIsHandled = SelectAt(m_CurrentSelectedPosition + new IVector2(0, 1)); 
        }

        public void SelectUp(UIInputEventBase a_Event)
        {
            a_Event.EventIsHandled = SelectAt(m_CurrentSelectedPosition + new IVector2(0, -1)); 
        }

        public void SelectLeft(UIInputEventBase a_Event)
        {
            a_Event.EventIsHandled = SelectAt(m_CurrentSelectedPosition + new IVector2(-1, 0)); 
        }

        public void SelectRight(UIInputEventBase a_Event)
        {
            a_Event.EventIsHandled = SelectAt(m_CurrentSelectedPosition + new IVector2(1, 0)); 
        }

        public bool MoveSelection(IVector2 a_DeltaPosition)
        {
            return SelectAt(m_CurrentSelectedPosition + a_DeltaPosition); 
        }

        public bool SelectAt(IVector2 a_GridPosition)
        {
            bool selected = false;
            // Reselecting the current cell returns false and fires no callbacks; a target with no
            // entry also returns false and keeps the old selection.
            if (a_GridPosition != m_CurrentSelectedPosition)
            {
                GridEntry newEntry = FindEntryAtPosition(a_GridPosition);

                if (newEntry != null)
                {
                    // The previous cell may be empty if its entry was removed, so it is deselected
                    // only when found.
                    GridEntry prevEntry = FindEntryAtPosition(m_CurrentSelectedPosition);
                    if (prevEntry != null)
                    {
                        prevEntry.Select(false);
                    }

                    newEntry.Select(true);
                    m_CurrentSelectedPosition = a_GridPosition;
                    selected = true;
                }
            }

            return selected;
        }

        private GridEntry FindEntryAtPosition(IVector2 a_GridPosition)
        {
            GridEntry entry = null;
            // TryGetValue leaves entry null when the cell is empty, and callers use that null as
            // the not-found signal.
            m_GridDictionary.TryGetValue(a_GridPosition, out entry);

            return entry;
        }

        public UIEventHandler GetSelectedObject()
        {
            GridEntry entry = FindEntryAtPosition(m_CurrentSelectedPosition);
            Assert.Check(entry != null, "GridController does not have a selected object");
            return entry.m_Object;
        }
    }
}
