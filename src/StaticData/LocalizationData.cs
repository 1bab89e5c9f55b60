/*
 * Holds localized values keyed by label ID. For each of a counted number of entries, Deserialize
 * reads a label name, the runtime Type of its value, and an array flag. It then builds the value
 * either as nested StaticDataStructure objects or as plain serializer-read values. The accessors
 * read from the resulting dictionary, with the caller naming the expected type.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.Utility;

namespace DalreDex.StaticData
{
	[StaticDataPath("LocalizationData//")]
	public class LocalizationData : StaticDataStructure 
	{
		/// <summary>
		/// Each value is boxed, so a single string label and a string-array label can sit side by
		/// side. Callers must ask for the stored type.
		/// </summary>
		private Dictionary<ELabelID, object> m_ValueDictionary = new Dictionary<ELabelID, object>();
		
		public T GetValue<T>( ELabelID a_Index )
		{
			Assert.Check( HasValue( a_Index ), "Could not find value with index " + ( a_Index ) + " in ValueDictionary for type " + 
			                                            GetType() );
			object value = m_ValueDictionary[a_Index];
			Assert.Check( value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof( T ) );
			
			return ( T ) value;
		}
		
		public bool HasValue( ELabelID a_Index )
		{
			return m_ValueDictionary.ContainsKey( a_Index );
		}
		
		/// <summary>
		/// A missing label returns false with a_Value unchanged. A wrong type still reaches
		/// GetValue's assertion instead of returning false.
		/// </summary>
		public bool TryGetValue<T>( ELabelID a_Index, ref T a_Value )
		{
			bool valueFound = false;
			if( HasValue( a_Index ) )
			{
				a_Value = GetValue<T>( a_Index );
				valueFound = true;
			}									
			
			return valueFound;
		}
	
		public bool IsValueOfType( ELabelID a_Index, System.Type a_Type )
		{
			Assert.Check( HasValue( a_Index ), "Could not check if value is of type. Value does not exist in ValueDictionary" );
			
			object value = GetValue<object>( a_Index );
			return a_Type.IsAssignableFrom( value.GetType() );
		}
		
		public override void Deserialize( StaticDataSerializer a_Serializer )
		{
			int numEntries = 0;
			a_Serializer.Serialize( ref numEntries );
			for( int i = 0; i < numEntries; ++i )
			{
				string key = string.Empty;
				a_Serializer.Serialize( ref key );
				// The label is stored by enum name, and the parsed result is cast to ELabelID.
				ELabelID attributeKey = (ELabelID)StringParser.Parse( typeof( ELabelID ), key );
				Type attributeValueType = null;
				a_Serializer.Serialize( ref attributeValueType );
				
				bool isArray = false;
				a_Serializer.Serialize( ref isArray );
				
				object attributeValue = null;
				if( attributeValueType.IsSubclassOf( typeof( StaticDataStructure ) ) )		
				{
					if( isArray )
					{
						int arrayLength = 0;
						a_Serializer.Serialize( ref arrayLength );
						attributeValue = Array.CreateInstance( attributeValueType, arrayLength );
						// Only element types derived from StaticDataStructure reach this cast, and
						// reference-type arrays convert to object[].
						object[] arrayValue = ( object[] )attributeValue;								
						for( int j = 0; j < arrayLength; ++j )
						{
							arrayValue[j] = Activator.CreateInstance( attributeValueType );
							( ( StaticDataStructure ) arrayValue[j] ).Deserialize( a_Serializer );
						}																		
					}
					else
					{
						attributeValue = Activator.CreateInstance( attributeValueType );
						( ( StaticDataStructure )attributeValue ).Deserialize( a_Serializer );
					}
				}
				else
				{
					if( isArray )
					{
						int arrayLength = 0;
						a_Serializer.Serialize( ref arrayLength );
						attributeValue = Array.CreateInstance( attributeValueType, arrayLength );
						// Value-type element arrays cannot be viewed as object[], hence
						// Array.SetValue.
						Array arrayValue = ( Array )attributeValue;
						for( int j = 0; j < arrayLength; ++j )
						{
							object element = null;
							a_Serializer.Serialize( attributeValueType, ref element );
							arrayValue.SetValue( element, j );
						}																		
					}
					else						
					{							
						attributeValue = null;
						a_Serializer.Serialize( attributeValueType, ref attributeValue );
					}						
				}
				
				// A label that appears twice makes Dictionary.Add throw ArgumentException, which
				// ends the rest of the read.
				m_ValueDictionary.Add( attributeKey, attributeValue );
			}
		}
	}
}
