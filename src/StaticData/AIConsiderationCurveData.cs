/*
 * Property bag of curve parameters keyed by ECurveDataPropertyType, where the data itself decides
 * each value's type. Deserialize reads a count, then for each entry a property name parsed into
 * the enum, a Type, an array flag and the value. Values whose type derives from
 * StaticDataStructure are built and read through their own Deserialize; any other type is read
 * directly by the serializer. GetValue, TryGetValue and IsValueOfType then read the stored values
 * back, asserting when a key is missing or a type does not match.
 */
namespace DalreDex.StaticData
{
    using System;
    using System.Collections.Generic;
    using DalreDex.Core;
    using DalreDex.BattleSystem.AI.Consideration.Curve;

    [StaticDataPath("AIData/ConsiderationCurves//")]
    public class AIConsiderationCurveData : StaticDataStructure
    {
        /// <summary>
        /// Values are boxed, and the data picks each one's runtime type, so readers cast through
        /// GetValue.
        /// </summary>
        private Dictionary<ECurveDataPropertyType, object> m_ValueDictionary = new Dictionary<ECurveDataPropertyType, object>();

        /// <summary>
        /// Two asserts: the key must be present and the boxed value must be a T. For example, a
        /// stored float fetched as int fails the second check, because a boxed float is not an int.
        /// </summary>
        public T GetValue<T>(ECurveDataPropertyType a_Index)
        {
            Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + this.GetType());
            object rawValue = m_ValueDictionary[a_Index];

            Assert.Check(rawValue is T, "Cannot cast value of type " + rawValue.GetType() + " to type " + typeof(T));
            return (T)rawValue;
        }

        public bool HasValue(ECurveDataPropertyType a_Index)
        {
            return m_ValueDictionary.ContainsKey(a_Index);
        }

        /// <summary>
        /// A missing key returns false and leaves a_Value untouched. A present key of the wrong
        /// type still hits GetValue's assert.
        /// </summary>
        public bool TryGetValue<T>(ECurveDataPropertyType a_Index, ref T a_Value)
        {
            bool success = false;

            if (HasValue(a_Index))
            {
                a_Value = this.GetValue<T>(a_Index);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Compares against the stored value's runtime type; GetValue&lt;object&gt; passes for any
        /// value, so only the key check can assert. For example, a float[] value with typeof(Array)
        /// returns true.
        /// </summary>
        public bool IsValueOfType(ECurveDataPropertyType a_Index, Type a_Type)
        {
            Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
            object value = this.GetValue<object>(a_Index);
            return a_Type.IsAssignableFrom(value.GetType());
        }

        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            int numValues = 0;
            a_Serializer.Serialize(ref numValues);

            for (int valueIndex = 0; valueIndex < numValues; ++valueIndex)
            {
                string propertyID = string.Empty;
                a_Serializer.Serialize(ref propertyID);

                // Property names are stored as text and mapped onto the enum.
                ECurveDataPropertyType curveDataPropertyType = (ECurveDataPropertyType)StringParser.Parse(typeof(ECurveDataPropertyType), propertyID);

                Type valueType = null;
                a_Serializer.Serialize(ref valueType);

                bool isArray = false;
                a_Serializer.Serialize(ref isArray);

                object value = null;

                // Chooses between building nested static-data objects and having the serializer
                // read plain values.
                if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                {
                    if (isArray)
                    {
                        int arrayLength = 0;
                        a_Serializer.Serialize(ref arrayLength);
                        // Builds a typed array, e.g. valueType float and length 3 gives a
                        // float[3], so GetValue<float[]> succeeds.
                        value = Array.CreateInstance(valueType, arrayLength);

                        Array objectArray = (Array)value;
                        for (int i = 0; i < arrayLength; i++)
                        {
                            // Each element is created with its parameterless constructor before
                            // its own Deserialize fills it in place.
                            objectArray.SetValue(Activator.CreateInstance(valueType), i);
                            ((StaticDataStructure)objectArray.GetValue(i)).Deserialize(a_Serializer);
                        }
                    }
                    else
                    {
                        value = Activator.CreateInstance(valueType);
                        ((StaticDataStructure)value).Deserialize(a_Serializer);
                    }

                }
                else
                {
                    if (isArray)
                    {
                        int arrayLength = 0;
                        a_Serializer.Serialize(ref arrayLength);
                        value = Array.CreateInstance(valueType, arrayLength);

                        Array objectArray = (Array)value;
                        for (int i = 0; i < arrayLength; i++)
                        {
                            // Each element starts at the type's default and is replaced by
                            // whatever the serializer reads.
                            object element = objectArray.GetValue(i);
                            a_Serializer.Serialize(valueType, ref element);
                            objectArray.SetValue(element, i);
                        }
                    }
                    else
                    {
                        a_Serializer.Serialize(valueType, ref value);
                    }

                }

                // Dictionary.Add throws on a repeated key, so each property may appear at most
                // once per curve.
                m_ValueDictionary.Add(curveDataPropertyType, value);
            }
        }
    }
}
