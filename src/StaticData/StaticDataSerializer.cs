/*
 * Extends the generic serializer with hand-written read and write functions for substitution
 * entries and text labels, and declares two marker attributes. Registration maps each type to a
 * static function that takes the serializer and the value by reference. Each function branches on
 * the serializer's state: in Read it pulls fields from the stream and builds a new object into the
 * ref argument, otherwise it casts the value and pushes the same fields. Both branches must visit
 * the same fields in the same order and with the same types, or every later read goes out of step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DalreDex.Core.Serialization;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;

namespace DalreDex.StaticData
{
    public class StaticDataSerializer : GenericTypeSerializer
    {
        public StaticDataSerializer(Stream a_Stream, ESerializerState a_SerializerState)
            : base(a_Stream, a_SerializerState)
        {
        }

        /// <summary>
        /// Dictionary.Add throws if a type is already present, so each type can be registered only
        /// once per dictionary.
        /// </summary>
        protected override void RegisterCustomSerializableTypes(Dictionary<Type, SerializerFunction> a_Dictionary)
        {
            a_Dictionary.Add(typeof(SubstitutionEntry), SerializeSubstitutionEntry);
            a_Dictionary.Add(typeof(TextLabel), SerializeTextLabel);
        }

        /// <summary>
        /// Stream layout is the argument string followed by the expected Type. Reading builds a
        /// fresh SubstitutionEntry; writing casts a_Value, so a value of any other type fails the
        /// cast.
        /// </summary>
        private static void SerializeSubstitutionEntry(GenericTypeSerializer a_Serializer, ref object a_Value)
        {
            if (a_Serializer.SerializationState == ESerializerState.Read)
            {
                string substitutionText = String.Empty;
                a_Serializer.Serialize(ref substitutionText);
                Type type = null;
                a_Serializer.Serialize(ref type);

                a_Value = new SubstitutionEntry(substitutionText, type);
            }
            else
            {
                SubstitutionEntry substitutionEntry = (SubstitutionEntry) a_Value;

                string substitutionText = substitutionEntry.Argument;
                a_Serializer.Serialize(ref substitutionText);
                Type type = substitutionEntry.ExpectedType;
                a_Serializer.Serialize(ref type);
            }
        }

        /// <summary>
        /// Stream layout is a literal flag, then for a literal the text alone; otherwise the label
        /// ID as an enum, a flag for whether a substitution list is present and, when it is, a
        /// count followed by that many key and substitution string pairs. Example: a non-literal
        /// label with two substitutions writes false, the ID, true, 2, then four strings.
        /// </summary>
        private static void SerializeTextLabel(GenericTypeSerializer a_Serializer, ref object a_Value)
        {
            if (a_Serializer.SerializationState == ESerializerState.Read)
            {
                bool isLiteral = false;
                a_Serializer.Serialize(ref isLiteral);
                if (!isLiteral)
                {
                    object labelID = ELabelID.Label_Invalid;
                    a_Serializer.SerializeEnum(typeof(ELabelID), ref labelID);

                    TextSubstitutionList substitutionList = null;
                    bool listExists = false;
                    // A null list is written as false and read back as null, not as an empty list.
                    a_Serializer.Serialize(ref listExists);
                    if (listExists)
                    {
                        int substitutionCount = 0;
                        a_Serializer.Serialize(ref substitutionCount);
                        substitutionList = new TextSubstitutionList(substitutionCount);
                        for (int i = 0; i < substitutionCount; i++)
                        {
                            string key = string.Empty;
                            a_Serializer.Serialize(ref key);
                            string substitution = string.Empty;
                            a_Serializer.Serialize(ref substitution);
                            substitutionList.AddSubstitution(new TextSubstitution(key, substitution));
                        }
                    }

                    a_Value = new TextLabel((ELabelID) labelID, substitutionList);
                }
                else
                {
                    string literalValue = string.Empty;
                    a_Serializer.Serialize(ref literalValue);

                    a_Value = new TextLabel(literalValue);
                }
            }
            else
            {
                TextLabel textLabel = (TextLabel) a_Value;

                bool isLiteral = textLabel.IsLiteral;
                a_Serializer.Serialize(ref isLiteral);

                if (!isLiteral)
                {
                    object labelID = textLabel.LabelID;
                    a_Serializer.SerializeEnum(typeof(ELabelID), ref labelID);

                    TextSubstitutionList substitutionList = textLabel.SubstitutionList;
                    bool listExists = substitutionList != null;
                    a_Serializer.Serialize(ref listExists);
                    if (listExists)
                    {
                        // The count written here must equal the number of pairs the loop below
                        // writes, since the reader loops exactly that many times.
                        int substitutionCount = substitutionList.GetSubstitutionCount();
                        a_Serializer.Serialize(ref substitutionCount);
                        foreach (TextSubstitution substitution in substitutionList.GetSubtitutions())
                        {
                            string key = substitution.Key;
                            a_Serializer.Serialize(ref key);
                            string theSubstitution = substitution.Substitution;
                            a_Serializer.Serialize(ref theSubstitution);
                        }
                    }
                }
                else
                {
                    string literalValue = textLabel.LiteralValue;
                    a_Serializer.Serialize(ref literalValue);
                }
            }
        }
    }

    /// <summary>
    /// Marker attribute with no data, allowed on classes only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StaticDataSerializerClassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class StaticDataSerializerFunctionAttribute : Attribute
    {
        #region Constructors (1) 

        /// <summary>
        /// Stores the value type given where the attribute is applied; the property cannot be set
        /// from outside the class.
        /// </summary>
        public StaticDataSerializerFunctionAttribute(Type a_ValueType)
        {
            ValueType = a_ValueType;
        }

        #endregion Constructors 

        #region Properties (1) 

        public Type ValueType { get; private set; }

        #endregion Properties 
    }
}
