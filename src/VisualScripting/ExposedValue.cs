using System;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// Defines an exposed value for an element.
    /// This allows static element data to be initialized during runtime and meta data to be generated from it. 
    /// </summary>
    public abstract class ExposedValue
    {
        public ExposedValue( object a_OwnerObject, string a_ValueID, string a_ValueName, bool a_Serialize )
        {
            OwnerObject = a_OwnerObject;
            // Hashed from the member name, which is the key data is matched on.
            ValueID = new DalreDex.Core.HashCode(a_ValueID);
            ValueName = a_ValueName;
            // When false the value is shown but its data is not written with the static data.
            ShouldBeSerializedInStaticData = a_Serialize;
        }

        protected object OwnerObject
        {
            get;
            private set;
        }

        public string ValueName
        {
            get;
            private set;
        }

        public DalreDex.Core.HashCode ValueID
        {
            get;
            private set;
        }

        public bool ShouldBeSerializedInStaticData
        {
            get;
            private set;
        }

        public abstract Type GetValueType();

        public abstract TYPE GetValue<TYPE>();

        public abstract void SetValue<TYPE>(TYPE a_Value);
    }
}
