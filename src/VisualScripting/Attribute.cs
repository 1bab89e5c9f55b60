/*
 * Declares two marker attributes: one tags a static method with the value Type it serializes, and
 * the other tags a class whose static methods VisualScriptingSerializer scans for that tag when it
 * builds its type-to-method table.
 */
using System;

namespace DalreDex.VisualScripting
{
	[AttributeUsage(System.AttributeTargets.Method)]
    public class ValueSerializerFunctionAttribute : Attribute
	{
		public ValueSerializerFunctionAttribute( Type a_ValueType )
		{
			ValueType = a_ValueType;
		}

		public Type ValueType
		{
			get;
			private set;
		}
	}

	[System.AttributeUsage( System.AttributeTargets.Class )]
	public class ValueSerializerClassAttribute : Attribute
	{
		public ValueSerializerClassAttribute()
		{
		}
	}
}
