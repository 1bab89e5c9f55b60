/*
 * Reads a win or loss condition: a condition type enum, followed by a set of keyed attributes
 * whose value types are stored in the data itself. During Deserialize, ConditionAttributes builds
 * a dictionary from attribute enum to boxed value. Callers then query it through GetValue,
 * TryGetValue, HasValue or IsValueOfType, naming the type they expect.
 */
using System;
using System.Collections.Generic;
using DalreDex.BattleSystem.WinLossCondition;
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Utility;

namespace DalreDex.StaticData
{
	[StaticDataPath("BattleData/WinLossConditionData//")]
	public class BattleWinLossConditionData : StaticDataStructure 
	{
		public EWinLossConditionType ConditionType { get; private set; }
		public ConditionAttributes Attributes { get; private set; }

		public override void Deserialize( StaticDataSerializer a_Serializer )
		{		
			object conditionType = ConditionType;
			a_Serializer.Serialize( typeof( EWinLossConditionType ), ref conditionType );
			ConditionType = ( EWinLossConditionType )( int )conditionType;

			Attributes = new ConditionAttributes();
			Attributes.Deserialize( a_Serializer );
		}

		public class ConditionAttributes : StaticDataStructure 
		{
			/// <summary>
			/// Values are boxed, so a value-type attribute must be requested with its exact type.
			/// For example, a stored float requested as GetValue&lt;int&gt; fails the type check,
			/// because unboxing does not convert.
			/// </summary>
			private Dictionary<EWinLossConditionAttribute, object> m_ValueDictionary = new Dictionary<EWinLossConditionAttribute, object>();
		
			public T GetValue<T>( EWinLossConditionAttribute a_Index )
			{
				Assert.Check( HasValue( a_Index ), "Could not find value with index " + ( a_Index ) + " in ValueDictionary for type " + 
				                                            GetType() );
				object value = m_ValueDictionary[a_Index];
				Assert.Check( value is T, "Cannot cast value of type " + value.GetType() + " to type " + typeof( T ) );
				
				return ( T ) value;
			}
			
			public bool HasValue( EWinLossConditionAttribute a_Index )
			{
				return m_ValueDictionary.ContainsKey( a_Index );
			}
			
			/// <summary>
			/// Returns false and leaves a_Value untouched when the key is missing. A present key of
			/// the wrong type is not reported as false; it goes through GetValue's type assertion.
			/// </summary>
			public bool TryGetValue<T>( EWinLossConditionAttribute a_Index, ref T a_Value )
			{
				bool valueFound = false;
				if( HasValue( a_Index ) )
				{
					a_Value = GetValue<T>( a_Index );
					valueFound = true;
				}									
				
				return valueFound;
			}
		
			public bool IsValueOfType( EWinLossConditionAttribute a_Index, System.Type a_Type )
			{
				Assert.Check( HasValue( a_Index ), "Could not check if value is of type. Value does not exist in ValueDictionary" );
				
				// GetValue<object> passes its type check for any non-null value. IsAssignableFrom
				// then also accepts base types and interfaces, so a stored int[] tested against
				// typeof(Array) returns true.
				object value = GetValue<object>( a_Index );
				return a_Type.IsAssignableFrom( value.GetType() );
			}
			
			public override void Deserialize( StaticDataSerializer a_Serializer )
			{
				int numEntries = 0;
				a_Serializer.Serialize( ref numEntries );
				for( int i = 0; i < numEntries; ++i )
				{
					string conditionAttributeName = string.Empty;
					a_Serializer.Serialize( ref conditionAttributeName );
					// Keys are stored as enum names and turned into the enum here. The value's
					// runtime Type follows, then the array flag.
					EWinLossConditionAttribute attributeKey = (EWinLossConditionAttribute)StringParser.Parse( typeof( EWinLossConditionAttribute ), conditionAttributeName );
					Type attributeValueType = null;
					a_Serializer.Serialize( ref attributeValueType );
					
					bool isArray = false;
					a_Serializer.Serialize( ref isArray );
					
					object attributeValue = null;
					// IsSubclassOf excludes StaticDataStructure itself, so only derived types take
					// this branch. Activator.CreateInstance needs a public parameterless
					// constructor, and each new instance then reads its own fields.
					if( attributeValueType.IsSubclassOf( typeof( StaticDataStructure ) ) )		
					{
						if( isArray )
						{
							int arrayLength = 0;
							a_Serializer.Serialize( ref arrayLength );
							attributeValue = Array.CreateInstance( attributeValueType, arrayLength );
							// The cast to object[] works because the element type is a reference
							// type (array covariance).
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
							// Here the element type may be a value type, and such arrays cannot be
							// cast to object[], so elements are stored with Array.SetValue.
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
					
					// Dictionary.Add throws ArgumentException if the same attribute name appears
					// twice in one condition.
					m_ValueDictionary.Add( attributeKey, attributeValue );
				}
			}
		}
	}
}
