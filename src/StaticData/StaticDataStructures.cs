/*
 * Defines the classes that compiled static data assets deserialize into; every top-level class is
 * marked with the folder it is loaded from. Each Deserialize reads values from the serializer in a
 * fixed order, and that order is the layout of the compiled bytes. Fixed-shape classes copy each
 * value into a typed property through a boxed local. The dictionary classes read a count followed
 * by self-describing entries, each an enum name, a Type, a collection flag and then the value.
 * They expose those entries through GetValue, TryGetValue, HasValue and IsValueOfType. Nested
 * StaticDataStructure values are created by reflection and read themselves from the same stream in
 * place, so a whole tree is consumed in one pass.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Dungeon.UtilityAbility;
using DalreDex.Dungeon.UtilityAbility.PartyEffect;
using DalreDex.Localization;
using DalreDex.TestCases;
using DalreDex.UserInterface;
using DalreDex.Utility;
using UnityEngine;

namespace DalreDex.StaticData
{
    /// <summary>
    /// The doubled slash is collapsed by StaticDataManager.FixPath, so these assets load from
    /// CompiledStaticData/TestData/.
    /// </summary>
    [StaticDataPath("TestData//")]
    public class TestData : StaticDataStructure
    {
        public float FloatField { get; private set; }
        public string ImagePath { get; private set; }
        public StatisticEntry Statistic { get; private set; }

        public TestData()
            : base()
        {
        }

        /// <summary>
        /// Reads a float, an optional image path and a StatisticEntry, in that order; values go
        /// through boxed locals because a property cannot be passed by ref.
        /// </summary>
        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            object floatField = FloatField;
            // The type argument tells the serializer what to produce, and it must be float for the
            // unboxing cast below to succeed; unboxing a boxed double or int as float throws.
            a_Serializer.Serialize(typeof(float), ref floatField);
            FloatField = (float)floatField;

            // A presence flag comes before the path; when it is false nothing more is read for it
            // and ImagePath keeps its default of null.
            bool hasImagePath = false;
            a_Serializer.Serialize(ref hasImagePath);
            if (hasImagePath)
            {
                object imagePath = ImagePath;
                a_Serializer.Serialize(typeof(string), ref imagePath);
                ImagePath = (string)imagePath;
            }
            
            // The statistic block is always present and follows straight after the image path,
            // reading its own entries from the same stream.
            StatisticEntry statistic = new StatisticEntry();
            statistic.Deserialize(a_Serializer);
            Statistic = statistic;
        }

        /// <summary>
        /// Loosely typed set of values keyed by ESoftDataIndexType, each boxed in whatever type the
        /// compiled data recorded for it.
        /// </summary>
        public class StatisticEntry : StaticDataStructure
        {
            /// <summary>
            /// Filled only by Deserialize, which adds to it without clearing it first.
            /// </summary>
            private Dictionary<ESoftDataIndexType, object> m_ValueDictionary = new Dictionary<ESoftDataIndexType, object>();

            public StatisticEntry()
                : base()
            {
            }

            /// <summary>
            /// Asserts the key exists and the stored object is a T. The is check is exact for boxed
            /// numbers: a value stored as float fails GetValue&lt;int&gt;, which ties callers to
            /// the type written in the data.
            /// </summary>
            public T GetValue<T>(ESoftDataIndexType a_Index)
            {
                Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + GetType());
                object value = m_ValueDictionary[a_Index];
                Assert.Check(value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof(T));
                return (T)value;
            }

            public bool HasValue(ESoftDataIndexType a_Index)
            {
                return m_ValueDictionary.ContainsKey(a_Index);
            }

            /// <summary>
            /// Returns false and leaves a_Value unchanged when the key is absent; a present value
            /// of the wrong type still meets GetValue's type assert rather than returning false.
            /// </summary>
            public bool TryGetValue<T>(ESoftDataIndexType a_Index, ref T a_Value)
            {
                bool hasValue = false;
                if (HasValue(a_Index))
                {
                    a_Value = GetValue<T>(a_Index);
                    hasValue = true;
                }
                return hasValue;
            }

            /// <summary>
            /// Uses IsAssignableFrom on the stored object's runtime type, so base classes and
            /// interfaces match too: an array of any StaticDataStructure subclass matches
            /// typeof(Array). GetValue&lt;object&gt; passes its type check for any non-null value.
            /// </summary>
            public bool IsValueOfType(ESoftDataIndexType a_Index, Type a_Type)
            {
                Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
                object value = GetValue<object>(a_Index);
                return a_Type.IsAssignableFrom(value.GetType());
            }

            /// <summary>
            /// Layout: an entry count, then for each entry the key as an enum name, the value's
            /// Type, a collection flag, an array length when that flag is set, and the value or
            /// elements. A count of 0 leaves the dictionary empty.
            /// </summary>
            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                // Note that the numbers needs to be serialized as the datatypes that they will be cast to, since when serializing in writing mode, the value is serialized in its original type
                int valueCount = 0;
                a_Serializer.Serialize(ref valueCount);
                for (int i = 0; i < valueCount; ++i)
                {
                    string indexString = string.Empty;
                    a_Serializer.Serialize(ref indexString);
                    // The key is stored as text and turned back into the enum by StringParser.
                    ESoftDataIndexType index = (ESoftDataIndexType)StringParser.Parse(typeof(ESoftDataIndexType), indexString);
                    Type valueType = null;
                    a_Serializer.Serialize(ref valueType);
                    bool isCollection = false;
                    a_Serializer.Serialize(ref isCollection);
                    object value = null;
                    // IsSubclassOf is false for StaticDataStructure itself, so only derived types
                    // are built by reflection here; every other type, the base class included, is
                    // handed to the serializer.
                    if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                    {
                        if (isCollection)
                        {
                            int arrayLength = 0;
                            a_Serializer.Serialize(ref arrayLength);
                            value = Array.CreateInstance(valueType, arrayLength);
                            // The element type is a class, so array covariance lets the new array
                            // be viewed as object[] for assignment.
                            object[] castedArray = (object[])value;
                            for (int j = 0; j < arrayLength; ++j)
                            {
                                // Activator.CreateInstance needs a public parameterless
                                // constructor, which each structure here declares; the element
                                // then reads its own data from the current stream position, so
                                // nested data sits in line before the next element or entry.
                                castedArray[j] = Activator.CreateInstance(valueType);
                                ((StaticDataStructure)castedArray[j]).Deserialize(a_Serializer);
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
                        if (isCollection)
                        {
                            int arrayLength = 0;
                            a_Serializer.Serialize(ref arrayLength);
                            value = Array.CreateInstance(valueType, arrayLength);
                            // Here valueType may be a value type such as float, whose array cannot
                            // be cast to object[]; Array.SetValue stores each boxed element into
                            // the typed array instead.
                            Array castedArray = (Array)value;
                            for (int j = 0; j < arrayLength; ++j)
                            {
                                object element = null;
                                a_Serializer.Serialize(valueType, ref element);
                                castedArray.SetValue(element, j);
                            }
                        }
                        else
                        {
                            // A single plain value comes back boxed in the recorded type, e.g. a
                            // boxed int when the stored Type is int.
                            a_Serializer.Serialize(valueType, ref value);
                        }
                    }

                    // Dictionary.Add throws ArgumentException on a key that appears twice in one
                    // block instead of overwriting it.
                    m_ValueDictionary.Add(index, value);
                }
            }
        }
    }


    /// <summary>
    /// Property bag for one UI element, keyed by EUIElementProperty, with the same entry layout and
    /// accessor rules as TestData.StatisticEntry; UIWidgetElementData extends it with child
    /// elements.
    /// </summary>
    [StaticDataPath("UserInterfaceData/UIElementData//")]
    public class UIElementData : StaticDataStructure
    {
        public UIElementData()
            : base()
        {
        }

        /// <summary>
        /// Private, so UIWidgetElementData reaches it only through these accessors and
        /// base.Deserialize.
        /// </summary>
        private Dictionary<UserInterface.UIElement.EUIElementProperty, object> m_ValueDictionary = new Dictionary<UserInterface.UIElement.EUIElementProperty, object>();

        /// <summary>
        /// Same exact-type rule as the other bags: a value stored as int is not returned by
        /// GetValue&lt;float&gt;.
        /// </summary>
        public T GetValue<T>(UserInterface.UIElement.EUIElementProperty a_Index)
        {
            Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + GetType());
            object value = m_ValueDictionary[a_Index];
            Assert.Check(value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof(T));
            return (T)value;
        }

        public bool HasValue(UserInterface.UIElement.EUIElementProperty a_Index)
        {
            return m_ValueDictionary.ContainsKey(a_Index);
        }

        /// <summary>
        /// Absent key gives false with a_Value untouched; a present key of another type hits the
        /// assert in GetValue.
        /// </summary>
        public bool TryGetValue<T>(UserInterface.UIElement.EUIElementProperty a_Index, ref T a_Value)
        {
            bool hasValue = false;
            if (HasValue(a_Index))
            {
                a_Value = GetValue<T>(a_Index);
                hasValue = true;
            }
            return hasValue;
        }

        /// <summary>
        /// Matches on assignability, not on exact type.
        /// </summary>
        public bool IsValueOfType(UserInterface.UIElement.EUIElementProperty a_Index, Type a_Type)
        {
            Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
            object value = GetValue<object>(a_Index);
            return a_Type.IsAssignableFrom(value.GetType());
        }

        /// <summary>
        /// A UIWidgetElementData calls this first and then reads its child data directly after
        /// these entries.
        /// </summary>
        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            // Note that the numbers needs to be serialized as the datatypes that they will be cast to, since when serializing in writing mode, the value is serialized in its original type
            int valueCount = 0;
            a_Serializer.Serialize(ref valueCount);
            for (int i = 0; i < valueCount; ++i)
            {
                string indexString = string.Empty;
                a_Serializer.Serialize(ref indexString);
                UserInterface.UIElement.EUIElementProperty index = (UserInterface.UIElement.EUIElementProperty)StringParser.Parse(typeof(UserInterface.UIElement.EUIElementProperty), indexString);
                Type valueType = null;
                a_Serializer.Serialize(ref valueType);
                bool isCollection = false;
                a_Serializer.Serialize(ref isCollection);
                object value = null;
                // Derived structure types are built by reflection and read themselves in place;
                // the base class and all other types are read by the serializer directly.
                if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                {
                    if (isCollection)
                    {
                        int arrayLength = 0;
                        a_Serializer.Serialize(ref arrayLength);
                        value = Array.CreateInstance(valueType, arrayLength);
                        // Valid cast because the element type is a class.
                        object[] castedArray = (object[])value;
                        for (int j = 0; j < arrayLength; ++j)
                        {
                            castedArray[j] = Activator.CreateInstance(valueType);
                            ((StaticDataStructure)castedArray[j]).Deserialize(a_Serializer);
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
                    if (isCollection)
                    {
                        int arrayLength = 0;
                        a_Serializer.Serialize(ref arrayLength);
                        // Typed array filled with SetValue so value-type elements such as int can
                        // be stored.
                        value = Array.CreateInstance(valueType, arrayLength);
                        Array castedArray = (Array)value;
                        for (int j = 0; j < arrayLength; ++j)
                        {
                            object element = null;
                            a_Serializer.Serialize(valueType, ref element);
                            castedArray.SetValue(element, j);
                        }
                    }
                    else
                    {
                        a_Serializer.Serialize(valueType, ref value);
                    }
                }

                // Repeated keys make Add throw.
                m_ValueDictionary.Add(index, value);
            }
        }

        /// <summary>
        /// Property bag keyed by EWidgetProperty with the same layout and accessor rules as
        /// UIElementData; as a StaticDataStructure subclass it can also appear as a value inside
        /// another bag, created by reflection.
        /// </summary>
        public class WidgetProperties : StaticDataStructure
        {
            public WidgetProperties()
                : base()
            {
            }

            /// <summary>
            /// Separate from the enclosing UIElementData's dictionary; a nested class shares no
            /// instance state with the class around it.
            /// </summary>
            private Dictionary<DalreDex.UserInterface.Widget.EWidgetProperty, object> m_ValueDictionary = new Dictionary<DalreDex.UserInterface.Widget.EWidgetProperty, object>();

            public T GetValue<T>(DalreDex.UserInterface.Widget.EWidgetProperty a_Index)
            {
                Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + GetType());
                object value = m_ValueDictionary[a_Index];
                Assert.Check(value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof(T));
                return (T)value;
            }

            public bool HasValue(DalreDex.UserInterface.Widget.EWidgetProperty a_Index)
            {
                return m_ValueDictionary.ContainsKey(a_Index);
            }

            /// <summary>
            /// False with a_Value unchanged when the property is missing.
            /// </summary>
            public bool TryGetValue<T>(DalreDex.UserInterface.Widget.EWidgetProperty a_Index, ref T a_Value)
            {
                bool hasValue = false;
                if (HasValue(a_Index))
                {
                    a_Value = GetValue<T>(a_Index);
                    hasValue = true;
                }
                return hasValue;
            }

            public bool IsValueOfType(DalreDex.UserInterface.Widget.EWidgetProperty a_Index, Type a_Type)
            {
                Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
                object value = GetValue<object>(a_Index);
                return a_Type.IsAssignableFrom(value.GetType());
            }

            /// <summary>
            /// Count-prefixed entries as in the other bags, each key parsed as an EWidgetProperty
            /// name.
            /// </summary>
            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                // Note that the numbers needs to be serialized as the datatypes that they will be cast to, since when serializing in writing mode, the value is serialized in its original type
                int valueCount = 0;
                a_Serializer.Serialize(ref valueCount);
                for (int i = 0; i < valueCount; ++i)
                {
                    string indexString = string.Empty;
                    a_Serializer.Serialize(ref indexString);
                    DalreDex.UserInterface.Widget.EWidgetProperty index = (DalreDex.UserInterface.Widget.EWidgetProperty)StringParser.Parse(typeof(DalreDex.UserInterface.Widget.EWidgetProperty), indexString);
                    Type valueType = null;
                    a_Serializer.Serialize(ref valueType);
                    bool isCollection = false;
                    a_Serializer.Serialize(ref isCollection);
                    object value = null;
                    // Nested structures consume their own bytes before the next entry's key is
                    // read.
                    if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                    {
                        if (isCollection)
                        {
                            int arrayLength = 0;
                            a_Serializer.Serialize(ref arrayLength);
                            value = Array.CreateInstance(valueType, arrayLength);
                            object[] castedArray = (object[])value;
                            for (int j = 0; j < arrayLength; ++j)
                            {
                                castedArray[j] = Activator.CreateInstance(valueType);
                                ((StaticDataStructure)castedArray[j]).Deserialize(a_Serializer);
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
                        if (isCollection)
                        {
                            int arrayLength = 0;
                            a_Serializer.Serialize(ref arrayLength);
                            value = Array.CreateInstance(valueType, arrayLength);
                            // Array and SetValue again, since the element type may be a value
                            // type.
                            Array castedArray = (Array)value;
                            for (int j = 0; j < arrayLength; ++j)
                            {
                                object element = null;
                                a_Serializer.Serialize(valueType, ref element);
                                castedArray.SetValue(element, j);
                            }
                        }
                        else
                        {
                            a_Serializer.Serialize(valueType, ref value);
                        }
                    }

                    // Adds each parsed entry; a repeated key throws.
                    m_ValueDictionary.Add(index, value);
                }
            }
        }
    }


    /// <summary>
    /// Property bag for a UI style, keyed by EUIStyleProperty; its stream layout matches the other
    /// bags entry for entry.
    /// </summary>
    [StaticDataPath("UserInterfaceData/UIStyleData//")]
    public class UIStyleData : StaticDataStructure
    {
        public UIStyleData()
            : base()
        {
        }

        /// <summary>
        /// Holds each style property boxed in the type it was compiled as.
        /// </summary>
        private Dictionary<DalreDex.UserInterface.Style.EUIStyleProperty, object> m_ValueDictionary = new Dictionary<DalreDex.UserInterface.Style.EUIStyleProperty, object>();

        /// <summary>
        /// Asserts presence and exact boxed type, then casts to T.
        /// </summary>
        public T GetValue<T>(DalreDex.UserInterface.Style.EUIStyleProperty a_Index)
        {
            Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + GetType());
            object value = m_ValueDictionary[a_Index];
            Assert.Check(value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof(T));
            return (T)value;
        }

        public bool HasValue(DalreDex.UserInterface.Style.EUIStyleProperty a_Index)
        {
            return m_ValueDictionary.ContainsKey(a_Index);
        }

        /// <summary>
        /// Lets callers treat a style property as optional: absent means false and an unchanged
        /// a_Value.
        /// </summary>
        public bool TryGetValue<T>(DalreDex.UserInterface.Style.EUIStyleProperty a_Index, ref T a_Value)
        {
            bool hasValue = false;
            if (HasValue(a_Index))
            {
                a_Value = GetValue<T>(a_Index);
                hasValue = true;
            }
            return hasValue;
        }

        public bool IsValueOfType(DalreDex.UserInterface.Style.EUIStyleProperty a_Index, Type a_Type)
        {
            Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
            object value = GetValue<object>(a_Index);
            return a_Type.IsAssignableFrom(value.GetType());
        }

        /// <summary>
        /// Reads the count first; zero entries leave the style empty.
        /// </summary>
        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            // Note that the numbers needs to be serialized as the datatypes that they will be cast to, since when serializing in writing mode, the value is serialized in its original type
            int valueCount = 0;
            a_Serializer.Serialize(ref valueCount);
            for (int i = 0; i < valueCount; ++i)
            {
                string indexString = string.Empty;
                a_Serializer.Serialize(ref indexString);
                DalreDex.UserInterface.Style.EUIStyleProperty index = (DalreDex.UserInterface.Style.EUIStyleProperty)StringParser.Parse(typeof(DalreDex.UserInterface.Style.EUIStyleProperty), indexString);
                Type valueType = null;
                a_Serializer.Serialize(ref valueType);
                bool isCollection = false;
                a_Serializer.Serialize(ref isCollection);
                object value = null;
                if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                {
                    if (isCollection)
                    {
                        int arrayLength = 0;
                        a_Serializer.Serialize(ref arrayLength);
                        value = Array.CreateInstance(valueType, arrayLength);
                        // For structure arrays the element type is a class, so the object[] view
                        // of the new array is valid.
                        object[] castedArray = (object[])value;
                        for (int j = 0; j < arrayLength; ++j)
                        {
                            castedArray[j] = Activator.CreateInstance(valueType);
                            ((StaticDataStructure)castedArray[j]).Deserialize(a_Serializer);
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
                    if (isCollection)
                    {
                        int arrayLength = 0;
                        a_Serializer.Serialize(ref arrayLength);
                        // Value-type arrays such as float[] are filled through Array.SetValue,
                        // which unboxes each element.
                        value = Array.CreateInstance(valueType, arrayLength);
                        Array castedArray = (Array)value;
                        for (int j = 0; j < arrayLength; ++j)
                        {
                            object element = null;
                            a_Serializer.Serialize(valueType, ref element);
                            castedArray.SetValue(element, j);
                        }
                    }
                    else
                    {
                        a_Serializer.Serialize(valueType, ref value);
                    }
                }

                // Repeated style keys throw in Add.
                m_ValueDictionary.Add(index, value);
            }
        }
    }


    /// <summary>
    /// Root of a UI widget layout: one element tree read depth-first from the asset.
    /// </summary>
    [StaticDataPath("UserInterfaceData/UIWidgetData//")]
    public class UIWidgetData : StaticDataStructure
    {
        /// <summary>
        /// Set by Deserialize to the first element in the stream.
        /// </summary>
        public UIWidgetElementData RootElement { get; private set; }

        public UIWidgetData()
            : base()
        {
        }

        /// <summary>
        /// The asset holds one tree, so the root element's own Deserialize reads every descendant
        /// recursively.
        /// </summary>
        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            UIWidgetElementData rootElement = new UIWidgetElementData();
            rootElement.Deserialize(a_Serializer);
            RootElement = rootElement;
        }

        /// <summary>
        /// A UI element with children. It carries no StaticDataPath of its own, and the manager's
        /// attribute lookup ignores inherited ones, so it is read here as part of a UIWidgetData
        /// tree rather than loaded by type.
        /// </summary>
        public class UIWidgetElementData : UIElementData
        {
            /// <summary>
            /// Stays null, not an empty array, when the element's hasChildren flag is false.
            /// </summary>
            public UIWidgetElementData[] Children { get; private set; }

            public UIWidgetElementData()
                : base()
            {
            }

            /// <summary>
            /// Order per element: its property entries through UIElementData.Deserialize, a
            /// hasChildren flag, then a count and each child in full. Example: a root with two leaf
            /// children reads root entries, true, 2, first child's entries, false, second child's
            /// entries, false.
            /// </summary>
            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                base.Deserialize(a_Serializer);
                bool hasChildren = false;
                a_Serializer.Serialize(ref hasChildren);
                if (hasChildren)
                {
                    int childCount = 0;
                    a_Serializer.Serialize(ref childCount);
                    // Sized from the stored count; a flag of true with a count of zero gives an
                    // empty array rather than null.
                    Children = new UIWidgetElementData[childCount];
                    for (int i = 0; i < childCount; ++i)
                    {
                        // Each child is read completely, its own children included, before the
                        // loop moves on, so the data is laid out in the same pre-order.
                        UIWidgetElementData element = new UIWidgetElementData();
                        element.Deserialize(a_Serializer);
                        Children[i] = element;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Fixed set of unit statistics; unlike the bags it stores no keys or types in the stream, only
    /// the eight values in the order Deserialize reads them.
    /// </summary>
    [StaticDataPath("UnitStatsData//")]
    public class UnitStatsData : StaticDataStructure
    {
        public float Health { get; private set; }
        public float Mana { get; private set; }
        public float Attack { get; private set; }
        public float Defense { get; private set; }
        public float Agility { get; private set; }
        /// <summary>
        /// The only integer among these statistics; it is read with typeof(int).
        /// </summary>
        public int MovementPoints { get; private set; }
        public float MovementSpeed { get; private set; }
        public float TurnRechargeTime { get; private set; }

        public UnitStatsData()
            : base()
        {
        }

        /// <summary>
        /// Each statistic goes through a boxed local because properties cannot be passed by ref;
        /// the order of these reads is the asset layout, so moving one shifts every value after it.
        /// </summary>
        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            object health = Health;
            a_Serializer.Serialize(typeof(float), ref health);
            Health = (float)health;
            object mana = Mana;
            a_Serializer.Serialize(typeof(float), ref mana);
            Mana = (float)mana;
            object attack = Attack;
            a_Serializer.Serialize(typeof(float), ref attack);
            Attack = (float)attack;
            object defense = Defense;
            a_Serializer.Serialize(typeof(float), ref defense);
            Defense = (float)defense;
            object agility = Agility;
            a_Serializer.Serialize(typeof(float), ref agility);
            Agility = (float)agility;
            // typeof(int) makes the serializer produce a boxed int, which the (int) unboxing cast
            // below requires; a boxed float here would throw InvalidCastException.
            object movementPoints = MovementPoints;
            a_Serializer.Serialize(typeof(int), ref movementPoints);
            MovementPoints = (int)movementPoints;
            object movementSpeed = MovementSpeed;
            a_Serializer.Serialize(typeof(float), ref movementSpeed);
            MovementSpeed = (float)movementSpeed;
            // Last value read for a UnitStatsData.
            object turnRechargeTime = TurnRechargeTime;
            a_Serializer.Serialize(typeof(float), ref turnRechargeTime);
            TurnRechargeTime = (float)turnRechargeTime;
        }
    }


    /// <summary>
    /// Describes one utility ability: fixed header values followed by an open-ended AttributeData
    /// bag.
    /// </summary>
    [StaticDataPath("UtilityAbilityData//")]
    public class UtilityAbilityData : StaticDataStructure
    {
        public EUtilityAbilityID AbilityID { get; private set; }
        public EUtilityAbilityType AbilityType { get; private set; }
        public ELabelID DisplayName { get; private set; }
        public ELabelID DescriptionLabel { get; private set; }
        public string IconPath { get; private set; }
        public float CastingCost { get; private set; }
        /// <summary>
        /// Always set by Deserialize, possibly with no entries.
        /// </summary>
        public AttributeData Attributes { get; private set; }

        public UtilityAbilityData()
            : base()
        {
        }

        /// <summary>
        /// Order: ability ID, ability type, display name label, description label, icon path,
        /// casting cost, then the attribute bag. Each scalar passes through a boxed local with its
        /// exact type so the unboxing casts hold.
        /// </summary>
        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            object abilityID = AbilityID;
            a_Serializer.Serialize(typeof(EUtilityAbilityID), ref abilityID);
            AbilityID = (EUtilityAbilityID)abilityID;
            object abilityType = AbilityType;
            a_Serializer.Serialize(typeof(EUtilityAbilityType), ref abilityType);
            AbilityType = (EUtilityAbilityType)abilityType;
            object displayName = DisplayName;
            a_Serializer.Serialize(typeof(ELabelID), ref displayName);
            DisplayName = (ELabelID)displayName;
            object descriptionLabel = DescriptionLabel;
            a_Serializer.Serialize(typeof(ELabelID), ref descriptionLabel);
            DescriptionLabel = (ELabelID)descriptionLabel;
            object iconPath = IconPath;
            // Unlike TestData.ImagePath, the icon path has no presence flag before it and is
            // always read.
            a_Serializer.Serialize(typeof(string), ref iconPath);
            IconPath = (string)iconPath;
            object castingCost = CastingCost;
            a_Serializer.Serialize(typeof(float), ref castingCost);
            CastingCost = (float)castingCost;

            // The attribute bag is read last, straight after the casting cost.
            AttributeData attributes = new AttributeData();
            attributes.Deserialize(a_Serializer);
            Attributes = attributes;
        }

        /// <summary>
        /// Ability attributes keyed by EUtilityAbilityAttribute, with the same count-prefixed entry
        /// layout and accessor rules as the other bags.
        /// </summary>
        public class AttributeData : StaticDataStructure
        {
            public AttributeData()
                : base()
            {
            }

            /// <summary>
            /// Filled only by Deserialize and not cleared first.
            /// </summary>
            private Dictionary<EUtilityAbilityAttribute, object> m_ValueDictionary = new Dictionary<EUtilityAbilityAttribute, object>();

            /// <summary>
            /// Asserts the key exists and the boxed value is a T before returning it.
            /// </summary>
            public T GetValue<T>(EUtilityAbilityAttribute a_Index)
            {
                Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + GetType());
                object value = m_ValueDictionary[a_Index];
                Assert.Check(value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof(T));
                return (T)value;
            }

            public bool HasValue(EUtilityAbilityAttribute a_Index)
            {
                return m_ValueDictionary.ContainsKey(a_Index);
            }

            public bool TryGetValue<T>(EUtilityAbilityAttribute a_Index, ref T a_Value)
            {
                bool hasValue = false;
                if (HasValue(a_Index))
                {
                    a_Value = GetValue<T>(a_Index);
                    hasValue = true;
                }
                return hasValue;
            }

            /// <summary>
            /// Assignability check on the stored value's runtime type; e.g. an array of
            /// PartyEffectEntry matches typeof(Array).
            /// </summary>
            public bool IsValueOfType(EUtilityAbilityAttribute a_Index, Type a_Type)
            {
                Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
                object value = GetValue<object>(a_Index);
                return a_Type.IsAssignableFrom(value.GetType());
            }

            /// <summary>
            /// An entry's value may itself be a StaticDataStructure such as PartyEffectEntry, or an
            /// array of them, read in line before the next key.
            /// </summary>
            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                // Note that the numbers needs to be serialized as the datatypes that they will be cast to, since when serializing in writing mode, the value is serialized in its original type
                int valueCount = 0;
                a_Serializer.Serialize(ref valueCount);
                for (int i = 0; i < valueCount; ++i)
                {
                    string indexString = string.Empty;
                    a_Serializer.Serialize(ref indexString);
                    EUtilityAbilityAttribute index = (EUtilityAbilityAttribute)StringParser.Parse(typeof(EUtilityAbilityAttribute), indexString);
                    Type valueType = null;
                    a_Serializer.Serialize(ref valueType);
                    bool isCollection = false;
                    a_Serializer.Serialize(ref isCollection);
                    object value = null;
                    if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                    {
                        if (isCollection)
                        {
                            int arrayLength = 0;
                            a_Serializer.Serialize(ref arrayLength);
                            value = Array.CreateInstance(valueType, arrayLength);
                            // The object[] view is valid because the element type is a class.
                            object[] castedArray = (object[])value;
                            for (int j = 0; j < arrayLength; ++j)
                            {
                                castedArray[j] = Activator.CreateInstance(valueType);
                                ((StaticDataStructure)castedArray[j]).Deserialize(a_Serializer);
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
                        if (isCollection)
                        {
                            int arrayLength = 0;
                            a_Serializer.Serialize(ref arrayLength);
                            value = Array.CreateInstance(valueType, arrayLength);
                            // Array and SetValue allow value-type element types such as int.
                            Array castedArray = (Array)value;
                            for (int j = 0; j < arrayLength; ++j)
                            {
                                object element = null;
                                a_Serializer.Serialize(valueType, ref element);
                                castedArray.SetValue(element, j);
                            }
                        }
                        else
                        {
                            a_Serializer.Serialize(valueType, ref value);
                        }
                    }

                    // A key repeated within the block throws here.
                    m_ValueDictionary.Add(index, value);
                }
            }

            /// <summary>
            /// Party effect properties keyed by EPartyEffectProperty; as a StaticDataStructure
            /// subclass it is built by reflection whenever a bag entry's stored Type names it,
            /// singly or as an array.
            /// </summary>
            public class PartyEffectEntry : StaticDataStructure
            {
                public PartyEffectEntry()
                    : base()
                {
                }

                /// <summary>
                /// Its own dictionary, separate from the enclosing AttributeData's.
                /// </summary>
                private Dictionary<EPartyEffectProperty, object> m_ValueDictionary = new Dictionary<EPartyEffectProperty, object>();

                public T GetValue<T>(EPartyEffectProperty a_Index)
                {
                    Assert.Check(HasValue(a_Index), "Could not find value with index " + a_Index + " in ValueDictionary for type " + GetType());
                    object value = m_ValueDictionary[a_Index];
                    Assert.Check(value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof(T));
                    return (T)value;
                }

                public bool HasValue(EPartyEffectProperty a_Index)
                {
                    return m_ValueDictionary.ContainsKey(a_Index);
                }

                /// <summary>
                /// False leaves a_Value as it was passed in.
                /// </summary>
                public bool TryGetValue<T>(EPartyEffectProperty a_Index, ref T a_Value)
                {
                    bool hasValue = false;
                    if (HasValue(a_Index))
                    {
                        a_Value = GetValue<T>(a_Index);
                        hasValue = true;
                    }
                    return hasValue;
                }

                public bool IsValueOfType(EPartyEffectProperty a_Index, Type a_Type)
                {
                    Assert.Check(HasValue(a_Index), "Could not check if value is of type. Value does not exist in ValueDictionary");
                    object value = GetValue<object>(a_Index);
                    return a_Type.IsAssignableFrom(value.GetType());
                }

                /// <summary>
                /// Reads a count and then a key name, Type, collection flag and value per entry,
                /// exactly as AttributeData does, so effects can nest further structures.
                /// </summary>
                public override void Deserialize(StaticDataSerializer a_Serializer)
                {
                    // Note that the numbers needs to be serialized as the datatypes that they will be cast to, since when serializing in writing mode, the value is serialized in its original type
                    int valueCount = 0;
                    a_Serializer.Serialize(ref valueCount);
                    for (int i = 0; i < valueCount; ++i)
                    {
                        string indexString = string.Empty;
                        a_Serializer.Serialize(ref indexString);
                        EPartyEffectProperty index = (EPartyEffectProperty)StringParser.Parse(typeof(EPartyEffectProperty), indexString);
                        Type valueType = null;
                        a_Serializer.Serialize(ref valueType);
                        bool isCollection = false;
                        a_Serializer.Serialize(ref isCollection);
                        object value = null;
                        // Derived structure types recurse into their own Deserialize here.
                        if (valueType.IsSubclassOf(typeof(StaticDataStructure)))
                        {
                            if (isCollection)
                            {
                                int arrayLength = 0;
                                a_Serializer.Serialize(ref arrayLength);
                                value = Array.CreateInstance(valueType, arrayLength);
                                object[] castedArray = (object[])value;
                                for (int j = 0; j < arrayLength; ++j)
                                {
                                    castedArray[j] = Activator.CreateInstance(valueType);
                                    ((StaticDataStructure)castedArray[j]).Deserialize(a_Serializer);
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
                            if (isCollection)
                            {
                                int arrayLength = 0;
                                a_Serializer.Serialize(ref arrayLength);
                                value = Array.CreateInstance(valueType, arrayLength);
                                // Typed array filled element by element through SetValue.
                                Array castedArray = (Array)value;
                                for (int j = 0; j < arrayLength; ++j)
                                {
                                    object element = null;
                                    a_Serializer.Serialize(valueType, ref element);
                                    castedArray.SetValue(element, j);
                                }
                            }
                            else
                            {
                                a_Serializer.Serialize(valueType, ref value);
                            }
                        }

                        // Each entry lands under its parsed key; duplicates throw.
                        m_ValueDictionary.Add(index, value);
                    }
                }
            }
        }
    }
}
