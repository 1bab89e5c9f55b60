using System;
using System.Reflection;

using DalreDex.Core;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// Self-typed base of every element (class ElementX : ElementBaseGeneric&lt;ElementX&gt;), so the
    /// element's own private members can be exposed by name and its name is read once per class.
    /// </summary>
    /// <typeparam name="T">The element class itself</typeparam>
    public abstract class ElementBaseGeneric<T> : ElementBase where T : ElementBaseGeneric<T>
    {
        const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // The name from the class's Element attribute, or the class name without one
        static readonly string ms_ElementName = ReadElementName();

        static string ReadElementName()
        {
            ElementAttribute attribute = (ElementAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ElementAttribute));
            return (attribute != null) ? attribute.ElementName : typeof(T).Name;
        }

        public override string ElementName
        {
            get{ return ms_ElementName; }
        }

        /// <summary>
        /// Exposes a field of the element, shown under its own name
        /// </summary>
        /// <param name="a_FieldName">The field name; its hash is the key the data is stored under</param>
        /// <param name="a_Serialize">Whether the value is written with the data</param>
        protected ExposedValue ExposeField(string a_FieldName, bool a_Serialize)
        {
            return ExposeField(a_FieldName, a_FieldName, a_Serialize);
        }

        /// <summary>
        /// Exposes a field of the element
        /// </summary>
        /// <param name="a_FieldName">The field name; its hash is the key the data is stored under</param>
        /// <param name="a_ValueName">The name shown for the value</param>
        /// <param name="a_Serialize">Whether the value is written with the data</param>
        protected ExposedValue ExposeField(string a_FieldName, string a_ValueName, bool a_Serialize)
        {
            FieldInfo field = typeof(T).GetField(a_FieldName, MEMBER_FLAGS);
            if (field == null)
            {
                Assert.Fail("Could not expose field " + a_FieldName + ". " + typeof(T) + " has no such field");
            }
            return new ExposedField(this, field, a_ValueName, a_Serialize);
        }

        /// <summary>
        /// Exposes a property of the element, so its setter runs when data is loaded
        /// </summary>
        /// <param name="a_PropertyName">The property name; its hash is the key the data is stored under</param>
        /// <param name="a_Serialize">Whether the value is written with the data</param>
        protected ExposedValue ExposeProperty(string a_PropertyName, bool a_Serialize)
        {
            PropertyInfo property = typeof(T).GetProperty(a_PropertyName, MEMBER_FLAGS);
            if (property == null)
            {
                Assert.Fail("Could not expose property " + a_PropertyName + ". " + typeof(T) + " has no such property");
            }
            return new ExposedProperty(this, property, a_PropertyName, a_Serialize);
        }
    }
}
