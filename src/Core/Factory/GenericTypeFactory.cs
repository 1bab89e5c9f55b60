using System;
using System.Collections.Generic;

namespace DalreDex.Core.Factory {
    /// <summary>
    /// This class defines a Generic type factory that takes an input of INPUT_TYPE and constructs instances of
    /// OUTPUT_TYPE when asked. In order for this class to work properly you need to have all your input values 
    /// be comparable via EqualityComparer. (Ints, Strings, custom types. anything that can be hashed should work.)
    /// 
    /// Note that any type passed into RegisterType must not require additional arguments passed into the 
    /// constructor.
    /// </summary>
    /// <typeparam name="INPUT_TYPE">The index type of the factory. this is the type of value which is used to construct OUTPUT_TYPE</typeparam>
    /// <typeparam name="OUTPUT_TYPE">The type of the object returned by the factory</typeparam>
    public class GenericTypeFactory<INPUT_TYPE, OUTPUT_TYPE> {
        private Dictionary<INPUT_TYPE, Type> m_FactoryDictionary = new Dictionary<INPUT_TYPE, Type>();

        public GenericTypeFactory() {
            
        }

        public void RegisterType(INPUT_TYPE a_InputType, Type a_ConstructedType) {
            // Throws ArgumentException if the input is already registered; a null key throws
            // ArgumentNullException.
            m_FactoryDictionary.Add(a_InputType, a_ConstructedType);
        }

        public OUTPUT_TYPE Construct(INPUT_TYPE a_InputType) {
            // The object we will be returning
            OUTPUT_TYPE ret = default(OUTPUT_TYPE);

            // See if our lookup dictionary contains the requested type
            Type constructedType;
            if (m_FactoryDictionary.TryGetValue(a_InputType, out constructedType)) {
                // If it did then construct an object of that type and then cast it to the constructed type
                ret = (OUTPUT_TYPE)Activator.CreateInstance(constructedType);
            } else {
                // Unknown inputs throw instead of returning null or a default value.
                throw new System.Exception("Factory could not construct object for input type " + a_InputType);
            }

            return ret;
        }
    }
}
