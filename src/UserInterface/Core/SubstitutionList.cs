/*
 * Stores argument values keyed by HashCode. Together with SubstitutionEntry, which describes a
 * placeholder by argument name and expected type, it lets element data resolve placeholders to
 * caller-supplied values.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;

namespace DalreDex.UserInterface.Core
{
    public class SubstitutionEntry
    {
        public SubstitutionEntry(string a_Argument, Type a_ExpectedType)
        {
            Argument = a_Argument;
            ExpectedType = a_ExpectedType;
        }

        public string Argument
        {
            get;
            private set;
        }

        public Type ExpectedType
        {
            get;
            private set;
        }
    }

    public class SubstitutionList
    {
        /// <summary>
        /// Empty is one shared instance, so any AddArgument made on it is seen by every user of
        /// Empty.
        /// </summary>
        private static SubstitutionList ms_EmptySubstitutionList = new SubstitutionList();

        public static SubstitutionList Empty
        {
            get
            {
                return ms_EmptySubstitutionList;
            }
        }
    
        private Dictionary<HashCode, object> m_ArgumentDictionary = new Dictionary<HashCode, object>();

        public void AddArgument(HashCode a_HashCode, object a_Value)
        {
            // Each hash code may be added only once; a second value for the same key fails the
            // assert.
            Assert.Check(!m_ArgumentDictionary.ContainsKey(a_HashCode), "Argument with hashcode " + a_HashCode + " already exists in WidgetArgumentList");
            m_ArgumentDictionary.Add(a_HashCode, a_Value);
        }
        public object GetArgument(HashCode a_HashCode)
        {
            object substitution;
            // If the key is missing, TryGetValue leaves substitution null and the assert is the
            // only report.
            bool found = HasArgument(a_HashCode, out substitution);
            Assert.Check(found, "Substitution argument with hashcode " + a_HashCode + "Does not exist in WidgetArgumentList");

            return substitution;
        }

        public bool HasArgument(HashCode a_HashCode, out object a_Replacement)
        {
            return m_ArgumentDictionary.TryGetValue(a_HashCode, out a_Replacement);
        }
    }

}
