/*
 * Serializes a value known only as an object plus its Type. It looks the type up in a table of
 * routines, and each routine unboxes the object, calls the matching typed Serialize overload, and
 * boxes the result back. The table is static and shared by every instance. It is built once, by
 * the first constructor to run, which also calls RegisterCustomSerializableTypes so subclasses can
 * add their own types. Enums bypass the table and go through SerializeEnum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.Core.Serialization
{
    public class GenericTypeSerializer : BinarySerializerUnity
    {
        /// <summary>
        /// Takes the value by ref so that read routines can replace the boxed object with a new
        /// one.
        /// </summary>
        protected delegate void SerializerFunction(GenericTypeSerializer a_Serializer, ref object a_Value);

        /// <summary>
        /// Stays null until the first instance is constructed. Later instances, even of other
        /// subclasses, reuse whatever that first instance built.
        /// </summary>
        private static Dictionary<Type, SerializerFunction>     ms_SerializationDictionary = null; 

        public GenericTypeSerializer(Stream a_Stream, ESerializerState a_SerializerState) : base(a_Stream, a_SerializerState)
        {
            // The override of RegisterCustomSerializableTypes that runs belongs to the class of
            // this first instance, and it runs before that subclass's own constructor body.
            if (ms_SerializationDictionary == null)
            {
                ms_SerializationDictionary = CreateSerializationDictionary();
            }
        }

        public void Serialize(Type a_Type, ref object a_Value)
        {
            if (a_Type.IsEnum)
            {
                SerializeEnum(a_Type, ref a_Value);
            }
            else
            {
                // On read, the routines cast a_Value to the target type before overwriting it, and
                // unboxing null would throw, so value types get a default boxed instance first.
                // Strings need no such step because casting null to string is allowed.
                if(SerializationState == ESerializerState.Read && a_Type.IsValueType)
                {
                    a_Value = Activator.CreateInstance(a_Type);
                }

                SerializerFunction f = null;
                // The lookup uses the exact type. A subclass, an interface or a Nullable of a
                // registered type finds nothing and fails the assert.
                ms_SerializationDictionary.TryGetValue(a_Type, out f);

                Assert.Check(f != null, @"Serialization function is not defined for type " + a_Type);
                f(this, ref a_Value);
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so an override must not register any type
        /// already listed here.
        /// </summary>
        private Dictionary<Type, SerializerFunction> CreateSerializationDictionary()
        {
            Dictionary<Type, SerializerFunction> dictionary = new Dictionary<Type, SerializerFunction>();
            dictionary.Add(typeof(float), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
                {
                    float value = (float)a_Value;
                    BinarySerializer serializer = a_Serializer as BinarySerializer;
                    serializer.Serialize(ref value);
                    a_Value = value;
                });

            dictionary.Add(typeof(int), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                int value = (int)a_Value;
                BinarySerializer serializer = a_Serializer as BinarySerializer;
                serializer.Serialize(ref value);
                a_Value = value;
            });

            dictionary.Add(typeof(bool), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                bool value = (bool)a_Value;
                BinarySerializer serializer = a_Serializer as BinarySerializer;
                serializer.Serialize(ref value);
                a_Value = value;
            });

            dictionary.Add(typeof(string), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                string value = (string)a_Value;
                BinarySerializer serializer = a_Serializer as BinarySerializer;
                serializer.Serialize(ref value);
                a_Value = value;
            });

            dictionary.Add(typeof(Vector2), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                Vector2 value = (Vector2)a_Value;
                a_Serializer.Serialize(ref value);
                a_Value = value;
            });

            dictionary.Add(typeof(Vector3), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                Vector3 value = (Vector3)a_Value;
                a_Serializer.Serialize(ref value);
                a_Value = value;
            });

            dictionary.Add(typeof(Vector4), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                Vector4 value = (Vector4)a_Value;
                a_Serializer.Serialize(ref value);
                a_Value = value;
            });

            dictionary.Add(typeof(Quaternion), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                Quaternion value = (Quaternion)a_Value;
                a_Serializer.Serialize(ref value);
                a_Value = value;
            });

            dictionary.Add(typeof(Color), (GenericTypeSerializer a_Serializer, ref object a_Value) =>
            {
                Color value = (Color)a_Value;
                a_Serializer.Serialize(ref value);
                a_Value = value;
            });

            RegisterCustomSerializableTypes(dictionary);

            return dictionary;
        }

        /// <summary>
        /// Override this to add entries; it is called once, while the shared table is built.
        /// </summary>
        protected virtual void RegisterCustomSerializableTypes(Dictionary<Type, SerializerFunction> a_Dictionary)
        {
        }
    }
}
