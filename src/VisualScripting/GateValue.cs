using UnityEngine;

using System;

using DalreDex.Core;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// A value and its declared type, kept together; a new instance is made for every change rather
    /// than edited in place.
    /// </summary>
    public class GateValue
    {
        /// <summary>
        /// Stored value
        /// </summary>
        object m_Value = null;

        /// <summary>
        /// Stored type
        /// </summary>
        Type m_Type = null;

        /// <summary>
        /// Calculates the default value for a specified type.
        /// </summary>
        /// <param name="a_Type">The Type to get the default value for</param>
        /// <returns>The default value for the specified type</returns>
        public static object GetTypeDefaultValue(Type a_Type)
        {
            if (a_Type.IsValueType)
            {
                // Creates the zero value for value types, 0 for int and false for bool.
                return Activator.CreateInstance(a_Type);
            }
            return null;
        }

        /// <summary>
        /// Creates a new gate value containing the supplied value and type
        /// </summary>
        /// <param name="a_Value">The value</param>
        /// <param name="a_Type">The type of the supplied value</param>
        public GateValue(object a_Value, Type a_Type)
        {
            m_Value = a_Value;
            m_Type = a_Type;
        }

        /// <summary>
        /// Copy constructor, creates a new value with the same value as the supplied value
        /// </summary>
        /// <param name="a_Other">The other value to copy</param>
        public GateValue(GateValue a_Other)
        {
            // Copies the reference, so a reference-type value is shared between copies.
            m_Value = a_Other.m_Value;
            m_Type = a_Other.m_Type;
        }

        /// <summary>
        /// Retrieves a value from this gate value
        /// </summary>
        /// <typeparam name="T">The value type</typeparam>
        /// <returns>The value stored on this gate value</returns>
        public T GetValue<T>()
        {
            // The check uses the declared type; a null with a value type T still fails the cast.
            Assert.Check( typeof(T).IsAssignableFrom(m_Type), "Unable to cast type " + m_Type + " to " +  typeof(T) );
            return (T)m_Value;
        }
    }
}
