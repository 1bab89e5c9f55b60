using System;
using DalreDex.Utility;

namespace DalreDex.Core.Factory {
    /// <summary>
    /// This class defines a factory that takes an attribute to be placed on a type. 
    /// the result of this factory is that when one requests a the creation of OUTPUT_TYPE.
    /// the factory returns an object of TYPE for you that is connected to the particular attribute which was passed in. 
    /// This makes it very easy to use generate derived class for specific purposes and simplifies the code required to do so.
    /// 
    /// Any type placed in the factory must derived from OUTPUT_TYPE or assert will be hit
    /// </summary>
    public abstract class AttributeTypeFactory<FACTORY_TYPE, ATTRIBUTE_TYPE, INPUT_TYPE, OUTPUT_TYPE> where FACTORY_TYPE : AttributeTypeFactory<FACTORY_TYPE, ATTRIBUTE_TYPE, INPUT_TYPE, OUTPUT_TYPE>, new() {
        
        private GenericTypeFactory<INPUT_TYPE, OUTPUT_TYPE> m_Factory;

        protected abstract INPUT_TYPE GetInputTypeFromAttribute(ATTRIBUTE_TYPE a_Attribute);

        protected AttributeTypeFactory() {
            m_Factory = CreateFactory();
        }

        /// <summary>
        /// Built during static initialisation, so every tagged type is scanned and registered
        /// before the first Construct call.
        /// </summary>
        protected static AttributeTypeFactory<FACTORY_TYPE, ATTRIBUTE_TYPE, INPUT_TYPE, OUTPUT_TYPE> ms_Instance = new FACTORY_TYPE();

        private GenericTypeFactory<INPUT_TYPE, OUTPUT_TYPE> CreateFactory() {
            GenericTypeFactory<INPUT_TYPE, OUTPUT_TYPE> factory = new GenericTypeFactory<INPUT_TYPE, OUTPUT_TYPE>();
            Pair<Type, ATTRIBUTE_TYPE>[] classesWithAttribue = AssemblyUtilities.GetAllClassesWithAttribute<ATTRIBUTE_TYPE>(false);
            foreach(Pair<Type, ATTRIBUTE_TYPE> current in classesWithAttribue) {
                // Mismatched types are only logged, then registered anyway; Construct then fails
                // on the cast rather than here.
                Assert.Check(typeof(OUTPUT_TYPE).IsAssignableFrom(current.First), string.Format("{0} must derive from {1}", current.First, typeof(OUTPUT_TYPE)));
                // Two types whose attributes map to the same input make Dictionary.Add throw,
                // which breaks the static initialisation of this factory.
                factory.RegisterType(GetInputTypeFromAttribute(current.Second), current.First);
            }
            return factory;
        }

        public static OUTPUT_TYPE Construct(INPUT_TYPE a_Input) {
            return ms_Instance.m_Factory.Construct(a_Input);
        }       
    }
}
