/*
 * Reads and writes one field of an element through reflection. The field name is hashed into the
 * value ID.
 */
using DalreDex.Core;
using System;
using System.Reflection;

namespace DalreDex.VisualScripting
{
    public class ExposedField : ExposedValue
    {
        FieldInfo m_Field = null;

        public ExposedField(object a_OwnerObject, FieldInfo a_Field, string a_ValueName, bool a_Serialize)
            : base(a_OwnerObject, a_Field.Name, a_ValueName, a_Serialize)
        {
            m_Field = a_Field;
        }

        public override Type GetValueType()
        {
            return m_Field.FieldType;
        }

        public override TYPE GetValue<TYPE>()
        {
            // The check accepts the exact field type or a base class of it. It rejects an
            // interface the field implements, because IsSubclassOf is false for interfaces. An int
            // field read as long fails the check.
            Assert.Check(m_Field.FieldType == typeof(TYPE) || m_Field.FieldType.IsSubclassOf(typeof(TYPE)),
                "Unable to get value from field. Invalid value types " + m_Field.FieldType + " and " + typeof(TYPE));

            return (TYPE)m_Field.GetValue(OwnerObject);
        }

        public override void SetValue<TYPE>(TYPE a_Value)
        {
            Assert.Check(m_Field.FieldType == typeof(TYPE) || m_Field.FieldType.IsSubclassOf(typeof(TYPE)),
                "Unable to get value from property. Invalid value types " + m_Field.FieldType + " and " + typeof(TYPE));
            
            // This writes the field directly and bypasses any property setter. Values whose setter
            // has side effects must be exposed through ExposedProperty.
            m_Field.SetValue(OwnerObject, a_Value);
        }
    }
}
