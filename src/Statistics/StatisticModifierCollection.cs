/*
 * Keeps a statistic's modifiers in a list and lets them be enumerated with a hand-written
 * iterator. Add and remove check membership with Assert.Check before changing the list. Membership
 * uses the list's Contains, which on these modifier classes compares object references, so two
 * modifiers with equal values still count as distinct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DalreDex.Core;

namespace DalreDex.Statistics
{
    public class StatisticModifierCollection : IEnumerable
    {
        #region Fields (1) 

        private List<StatisticModifierBase> m_ModifierList = new List<StatisticModifierBase>();

        #endregion Fields 

        #region Constructors (1) 

        public StatisticModifierCollection()
        {
        }

        #endregion Constructors 

        #region Methods (5) 

        // Public Methods (4) 

        public void AddModifier(StatisticModifierBase a_Modifier)
        {
            Assert.Check(!m_ModifierList.Contains(a_Modifier),
                         "Unable to add modifier to statistic. Modifier already exists in modifier list");
            m_ModifierList.Add(a_Modifier);
        }

        public IEnumerator GetEnumerator()
        {
            return new CollectionIterator(m_ModifierList);
        }

        public void RemoveAllModifiers()
        {
            m_ModifierList.Clear();
        }

        /// <summary>
        /// Removes every modifier of the group; nothing happens when none match.
        /// </summary>
        public void RemoveAllModifiersInGroup(EModifierGroup a_ModifierGroup)
        {
            m_ModifierList.RemoveAll(obj => (obj.ModifierGroup == a_ModifierGroup));
        }

        public void RemoveModifier(StatisticModifierBase a_Modifier)
        {
            Assert.Check(m_ModifierList.Contains(a_Modifier),
                         "Unable to remove modifier from statistic. Modifier does not exist in modifier list");
            m_ModifierList.Remove(a_Modifier);
        }

        #endregion Methods 

        #region Nested Classes (1) 

        /// <summary>
        /// Iterates the live list, not a copy, so a change to the collection during a loop is seen
        /// by the loop instead of raising an error as List's own enumerator would.
        /// </summary>
        private class CollectionIterator : IEnumerator
        {
            #region Fields (2) 

            private List<StatisticModifierBase> m_ModifierList;
            /// <summary>
            /// Starts before the first element, so MoveNext must be called before Current; Current
            /// at -1 indexes out of range.
            /// </summary>
            private int m_Position = -1;

            #endregion Fields 

            #region Constructors (1) 

            public CollectionIterator(List<StatisticModifierBase> a_List)
            {
                m_ModifierList = a_List;
            }

            #endregion Constructors 

            #region Properties (1) 

            public object Current
            {
                get { return m_ModifierList[m_Position]; }
            }

            #endregion Properties 

            #region Methods (2) 

            // Public Methods (2) 

            public bool MoveNext()
            {
                m_Position += 1;
                // Returns false once the position passes the last element; on an empty list the
                // first call already returns false.
                return (m_Position < m_ModifierList.Count);
            }

            public void Reset()
            {
                m_Position = -1;
            }

            #endregion Methods 
        }

        #endregion Nested Classes 
    }
}
