/*
 * Reads and writes one property of an element through reflection, with the property name hashed
 * into the value ID. Unlike a field, a write runs the property's setter.
 */
using DalreDex.Core;
using System;
using System.Reflection;

namespace DalreDex.VisualScripting
{
    public class ExposedProperty : ExposedValue
    {

        PropertyInfo m_Property = null;

        public ExposedProperty(object a_OwnerObject, PropertyInfo a_Property, string a_ValueName, bool a_Serialize)
            : base(a_OwnerObject, a_Property.Name, a_ValueName, a_Serialize)
        {
            m_Property = a_Property;
        }

        public override Type GetValueType()
        {
            return m_Property.PropertyType;
        }

        public override TYPE GetValue<TYPE>()
        {
            Assert.Check(m_Property.PropertyType == typeof(TYPE) || m_Property.PropertyType.IsSubclassOf(typeof(TYPE)),
                "Unable to get value from property. Invalid value types " + m_Property.PropertyType + " and " + typeof(TYPE));
            // The null index argument reads a non-indexed property. The check above accepts the
            // exact type or a base class, not an interface.
            return (TYPE)m_Property.GetValue(OwnerObject, null);
        }

        public override void SetValue<TYPE>(TYPE a_Value)
        {

            Assert.Check(m_Property.PropertyType == typeof(TYPE) || m_Property.PropertyType.IsSubclassOf(typeof(TYPE)),
                "Unable to get value from property. Invalid value types " + m_Property.PropertyType + " and " + typeof(TYPE));

            // This runs the setter, so writing TargetVolume on a dungeon trigger element also
            // moves its volume callbacks.
            m_Property.SetValue(OwnerObject, a_Value, null);
        }
    }
}
