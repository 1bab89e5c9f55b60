/*
 * Static definition of one ability effect: an effect type, a bag of attributes, optional visuals
 * and optional target filters. EffectAttributeData stores values keyed by EBattleAbilityAttribute.
 * It reads them the same way as curve data: a count, then per entry a name, a Type, an array flag
 * and the value, building nested static-data objects through their own Deserialize.
 * VisualDefinition holds a visual type and a list of prefab paths. The outer Deserialize reads the
 * effect type and the attributes, which are always present, then the flag-guarded visuals and
 * target filters.
 */
namespace DalreDex.StaticData
{
    using System;
    using System.Collections.Generic;
    using DalreDex.Core;
    using DalreDex.BattleSystem.BattleAbility;
    using DalreDex.BattleSystem.BattleAbility.Effect;
    using DalreDex.BattleSystem.BattleAbility.EffectVisual;
    using DalreDex.Localization;

    [StaticDataPath("BattleData/BattleAbilityEffectData/")]
    public class BattleAbilityEffectData : StaticDataStructure
    {
        public class EffectAttributeData : StaticDataStructure
        {
            /// <summary>
            /// Boxed values whose runtime types come from the data, not from the attribute enum.
            /// </summary>
            private Dictionary<EBattleAbilityAttribute, object> m_ValueDictionary = new Dictionary<EBattleAbilityAttribute, object>();

            /// <summary>
            /// Asserts that the attribute exists and that its boxed value is a T; for example, a
            /// stored int fetched as float fails, since unboxing needs the exact type.
            /// </summary>
            public T GetValue<T>(EBattleAbilityAttribute a_Index)
            {
                Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + this.GetType());
                object rawValue = m_ValueDictionary[a_Index];

                Assert.Check(rawValue is T, "Cannot cast value of type " + rawValue.GetType() + " to type " + typeof(T));
                return (T)rawValue;
            }

            public bool HasValue(EBattleAbilityAttribute a_Index)
            {
                return m_ValueDictionary.ContainsKey(a_Index);
            }

            /// <summary>
            /// Returns false and leaves a_Value as given when the attribute is absent; a wrong type
            /// still goes through GetValue's assert.
            /// </summary>
            public bool TryGetValue<T>(EBattleAbilityAttribute a_Index, ref T a_Value)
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
            /// Checks the stored value's runtime type; the GetValue&lt;object&gt; call can only
            /// fail on the key check.
            /// </summary>
            public bool IsValueOfType(EBattleAbilityAttribute a_Index, Type a_Type)
            {
                Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
                object value = this.GetValue<object>(a_Index);
                return a_Type.IsAssignableFrom(value.GetType());
            }

            /// <summary>
            /// The number of entries is read first, and every entry carries its own type
            /// description, so one effect may mix scalars, arrays and nested structures.
            /// </summary>
            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                int numValues = 0;
                a_Serializer.Serialize(ref numValues);

                for (int valueIndex = 0; valueIndex < numValues; ++valueIndex)
                {
                    string propertyID = string.Empty;
                    a_Serializer.Serialize(ref propertyID);

                    // The attribute name is stored as text and parsed into the enum.
                    EBattleAbilityAttribute battleAbilityAttribute = (EBattleAbilityAttribute)StringParser.Parse(typeof(EBattleAbilityAttribute), propertyID);

                    Type valueType = null;
                    a_Serializer.Serialize(ref valueType);

                    bool isArray = false;
                    a_Serializer.Serialize(ref isArray);

                    object value = null;

                    // Nested static-data types are built and read through their own Deserialize;
                    // any other type is read directly by the serializer.
                    if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                    {
                        if (isArray)
                        {
                            int arrayLength = 0;
                            a_Serializer.Serialize(ref arrayLength);
                            value = Array.CreateInstance(valueType, arrayLength);

                            Array objectArray = (Array)value;
                            for (int i = 0; i < arrayLength; i++)
                            {
                                // Array.CreateInstance leaves reference-type slots null, so each
                                // element is constructed here before it reads its fields.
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
                                // Each slot starts at the element type's default, e.g. 0 for int,
                                // and is replaced by the value read.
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

                    // Add throws on a repeated attribute, so each one may be listed at most once
                    // per effect.
                    m_ValueDictionary.Add(battleAbilityAttribute, value);
                }
            }
        }

        /// <summary>
        /// A visual type with its prefab paths; the paths are read as a count followed by that many
        /// strings.
        /// </summary>
        public class VisualDefinition : StaticDataStructure
        {
            public EEffectVisualType VisualType
            {
                get;
                private set;
            }
            public string[] EffectPrefabs
            {
                get;
                private set;
            }

            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                object type = VisualType;
                a_Serializer.Serialize(typeof(EEffectVisualType), ref type);
                VisualType = (EEffectVisualType)type;

                int numPaths = 0;
                a_Serializer.Serialize(ref numPaths);
                EffectPrefabs = new string[numPaths];
                for (int i = 0; i < numPaths; i++)
                {
                    // The slot is still null here; the serializer supplies the string.
                    object path = EffectPrefabs[i];
                    a_Serializer.Serialize(typeof(string), ref path);
                    EffectPrefabs[i] = (string)path;
                }
            }
        }

        public EEffectType EffectType
        {
            get;
            private set;
        }
        public EffectAttributeData Attributes
        {
            get;
            private set;
        }
        public VisualDefinition[] Visuals
        {
            get;
            private set;
        }
        public BattleTargetFilterData[] TargetFilters
        {
            get;
            private set;
        }

        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            object effectType = EffectType;
            a_Serializer.Serialize(typeof(EEffectType), ref effectType);
            EffectType = (EEffectType)effectType;

            // Attributes have no presence flag, so the data must always contain at least their
            // count.
            EffectAttributeData attributes = new EffectAttributeData();
            attributes.Deserialize(a_Serializer);
            Attributes = attributes;

            bool hasVisualData = false;
            a_Serializer.Serialize(ref hasVisualData);
            // When false, Visuals stays null; a true flag with a count of 0 gives an empty array
            // instead.
            if(hasVisualData)
            {
                int numVisuals = 0;
                a_Serializer.Serialize(ref numVisuals);
                Visuals = new VisualDefinition[numVisuals];
                for (int visualIndex = 0; visualIndex < numVisuals; ++visualIndex)
                {
                    VisualDefinition visualDefinition = new VisualDefinition();
                    visualDefinition.Deserialize(a_Serializer);
                    Visuals[visualIndex] = visualDefinition;
                }
            }

            bool hasTargetData = false;
            a_Serializer.Serialize(ref hasTargetData);
            // Same rule as visuals: no flag means TargetFilters is null, while a count of 0 means
            // an empty array.
            if(hasTargetData)
            {
                int numTargetFilters = 0;
                a_Serializer.Serialize(ref numTargetFilters);
                TargetFilters = new BattleTargetFilterData[numTargetFilters];
                for (int i = 0; i < numTargetFilters; i++)
                {
                    BattleTargetFilterData targetFilterData = new BattleTargetFilterData();
                    targetFilterData.Deserialize(a_Serializer);
                    TargetFilters[i] = targetFilterData;
                }
            }
        }
    }
}
