using System.Collections;
using System.Collections.Generic;

namespace DalreDex.Utility
{
    /// <summary>
    /// Keeps items sorted by the comparer on every Add, at O(n) per insert. PopFront returns the
    /// smallest item.
    /// </summary>
    public class InsertionSortList<T> 
    {
        List<T>             m_List;
        IComparer           m_Comparer;

        public InsertionSortList(IComparer a_Comparer)
        {
            m_List = new List<T>();
            m_Comparer = a_Comparer;
        }

        public void Add(T a_Item)
        {
            for (int i = 0; i < m_List.Count; ++i)
            {
                // The strict > puts a new item after existing equal items, so equal items pop in
                // the order they were added.
                if (m_Comparer.Compare(m_List[i], a_Item) > 0)
                {
                    m_List.Insert(i, a_Item);
                    return;
                }
            }
            m_List.Add(a_Item);
        }

        public int GetSize()
        {
            return m_List.Count;
        }

        public T PopFront()
        {
            // Throws ArgumentOutOfRangeException when the list is empty.
            T item = m_List[0];
            m_List.RemoveAt(0);
            return item;
        }

        public void Clear()
        {
            m_List.Clear();
        }
    }
}
