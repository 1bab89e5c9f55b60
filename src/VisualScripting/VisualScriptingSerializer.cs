/*
 * Extends the Unity binary serializer with symmetric overloads for visual scripting types. Each
 * method copies a value into a local, lets the base serializer read or write it according to
 * SerializationState, then copies it back, so one call serves both loading and saving.
 * Serialize(Type, ref object) is the generic entry point for element properties: enums go to
 * SerializeEnum, and every other type goes to a static method looked up in a table built once, by
 * reflection, from ValueSerializerFunction methods in ValueSerializerClass classes. GameObjects
 * are stored as hierarchy paths, and component references as a type, a presence flag and the
 * owning GameObject.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Utility;
using DalreDex.Localization;

namespace DalreDex.VisualScripting
{
	/// <summary>
	/// Custom code to serialize visual scripting specific things
	/// </summary>
	[ValueSerializerClass]
	public class VisualScriptingSerializer : BinarySerializerUnity
	{
		public VisualScriptingSerializer( System.IO.Stream a_Stream, ESerializerState a_State ) : base( a_Stream, a_State )
		{
		}

		public void Serialize( ref ElementGuid a_Guid )
		{
			// The round trip through a local lets one body serve both directions: on write the id
			// is unchanged, and on read it is replaced by the stored one.
			System.Guid guid = a_Guid.GetObjectID();
			Serialize( ref guid );
			a_Guid.SetObjectID(guid);
		}

		public void Serialize( ref ElementSaveHeader a_Header )
		{
			// Only the element's Type is stored in the header. RestoreStaticDataFrom catches
			// TypeNotFoundException around this call.
			Type type = a_Header.m_ElementType;
			Serialize( ref type );
			a_Header.m_ElementType = type;
		}

		public void Serialize( ref InputGate a_Gate )
		{
			// Serialize(ref GateBase) changes the gate object in place and never reassigns it, so
			// the cast back returns the same instance. The gate must therefore be non-null in both
			// directions.
			GateBase gate = a_Gate;
			this.Serialize(ref gate);
			a_Gate = (InputGate)gate;
		}

		public void Serialize( ref OutputGate a_Gate )
		{
			GateBase gate = a_Gate;
			this.Serialize(ref gate);
			a_Gate = (OutputGate)gate;
		}

		void Serialize( ref GateBase a_Gate )
		{
			// Only the Read and Write states are supported, because the branch below treats every
			// non-Read state as Write.
			Assert.Check( this.SerializationState == ESerializerState.Read || this.SerializationState == ESerializerState.Write );
			HashCode gateID = a_Gate.GateID;
			Serialize( ref gateID );
			a_Gate.GateID = gateID;

			// On read, the gate's current count is written into the local and then overwritten by
			// the stored count.
			int connectionCount = a_Gate.GetConnectionCount();
			Serialize( ref connectionCount );

			if( SerializationState == ESerializerState.Read )
			{
				// Existing connections are dropped first, so reading replaces the gate's
				// connections instead of merging with them.
				a_Gate.DisconnectFromAllConnectedGates();
				for( int i = 0; i < connectionCount; ++ i )
				{
					GateBase.GateConnection connectionData = new GateBase.GateConnection();
					// Both fields start as Invalid and are then overwritten from the stream, gate
					// ID first and element ID second.
					connectionData.m_GateID		= HashCode.Invalid;
					connectionData.m_ElementID	= ElementGuid.Invalid;
					Serialize( ref connectionData.m_GateID );
					Serialize( ref connectionData.m_ElementID );
					a_Gate.AddGateConnection( connectionData );
				}
			}
			else
			{
				for( int i = 0; i < connectionCount; ++ i )
				{
					// Writes each connection as gate ID then element ID, the same order the read
					// branch expects.
					GateBase.GateConnection connectionData = a_Gate.GetConnectionDataByIndex(i);
					Serialize( ref connectionData.m_GateID );
					Serialize( ref connectionData.m_ElementID );
				}
			}
		}

		void Serialize( ref UnityEngine.GameObject a_GameObject )
		{
			// On read, the stored path is passed to GameObject.Find. If no object matches, the
			// result stays null and only a warning is logged.
			if( SerializationState == ESerializerState.Read )
			{
				string name = string.Empty;
				Serialize( ref name );
				UnityEngine.GameObject	gameObject = UnityEngine.GameObject.Find( name );
				a_GameObject = gameObject;
				if( gameObject == null )
				{
					UnityEngine.Debug.LogWarning( "Could not find GameObject at path " + name + " Visual Scripting link is broken" );
				}
			}
			else
			{
				string path = string.Empty;
				// A null object is written as an empty path.
				if(a_GameObject != null )
				{
					// Builds the path from the object upward, so "Lever" under "Room" under a
					// root-level "Dungeon" becomes "/Dungeon/Room/Lever".
					path = "/" + a_GameObject.name;
					var pt = a_GameObject.transform;
					while( pt.parent != null )
					{
						pt	= pt.parent;
						path= "/" + pt.gameObject.name + path;
					}
				}
				Serialize(ref path );
			}
		}

		public void Serialize( ref TextLabel a_Label )
		{
			// The default value gives the boxed variable an enum value before the read branch
			// fills it from the stream.
			object enumValue = ELabelID.Label_Invalid;

			if( SerializationState == ESerializerState.Write )
			{
				enumValue = a_Label.LabelID;
			}

			// Only the label's enum ID is stored. On read, a new TextLabel replaces whatever
			// a_Label held.
			this.SerializeEnum( typeof(ELabelID), ref enumValue );

			if( SerializationState == ESerializerState.Read )
			{
				// The label is rebuilt from the stored enum value.
				a_Label	= new TextLabel( ((ELabelID)enumValue ));
			}
		}

		/// <summary>
		/// Deserialize an element property.
		/// </summary>
		public void Serialize( Type a_Type, ref object a_Value )
		{
			// Enum types are handled generically, so they need no entry in the serialization
			// table.
			if( a_Type.IsEnum == true )
			{
				SerializeEnum( a_Type, ref a_Value );
			}
			else
			{
				MethodInfo mi;
				// TryGetValue leaves mi null when no function is registered for the type, and the
				// check reports that case.
				ms_SerializationDictionary.TryGetValue( a_Type, out mi );

				Assert.Check( mi != null, "Serialization function is not defined for type " + a_Type );
				// Reflection passes arguments in an array, and the ref parameter's new value is
				// written back into parameters[1]. Without copying it out, a_Value would keep its
				// old value after a read.
				object[] parameters = new object[]{ this, a_Value };
				mi.Invoke(null,parameters);
				a_Value = parameters[1];
			}
		}

		private static Dictionary<Type, MethodInfo> CreateSerializationDictionary()
		{
			var dictionary = new Dictionary<Type, MethodInfo>();

			var serializerClasses = AssemblyUtilities.GetAllClassesWithAttribute<ValueSerializerClassAttribute>( true );

			foreach( var serializer in serializerClasses )
			{
				// Private static methods are included, which is how the private
				// UnitRange.Serialize gets registered.
				var methods = serializer.First.GetMethods( BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Static );
				foreach( var method in methods )
				{
					var attributes = method.GetCustomAttributes( typeof(ValueSerializerFunctionAttribute), false);
					if( attributes.Length > 0 )
					{
						Assert.Check( attributes.Length == 1, "We do not support multiple property serializer types for a single function" );
						// Only the first parameter's type is checked against
						// VisualScriptingSerializer.
						var parameterInfo = method.GetParameters()[0];
						Assert.Check( parameterInfo.ParameterType == typeof( VisualScriptingSerializer ), "First parameter of PropertySerializer has to be " + typeof( VisualScriptingSerializer ) );

						var info = (ValueSerializerFunctionAttribute)attributes[0];
						// Dictionary.Add throws ArgumentException for a duplicate key, so two
						// functions registered for the same value type make the whole table build
						// fail.
						dictionary.Add( info.ValueType, method );
					}
				}
			}
			return dictionary;
		}

		#region SerializationFunctions

		[ValueSerializerFunction(typeof(int))]
		static void SerializePropertyInt( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			// Each of these functions unboxes, serializes and reboxes. Because the cast comes
			// first, a value-type property must already hold a boxed value of that type, even on
			// read: for example, (int)null throws NullReferenceException.
			int typedValue = (int)a_Value;
			a_Serializer.Serialize(ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(float))]
		static void SerializePropertyFloat( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			float typedValue = (float)a_Value;
			a_Serializer.Serialize(ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(string))]
		static void SerializePropertyString( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			string typedValue = (string)a_Value;
			a_Serializer.Serialize(ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(InputGate))]
		static void SerializePropertyInputGate( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			if( a_Value == null )
			{
				// A null property still gets a gate object to fill. Its ID and connections then
				// come from the stream, while the name and value type given here stay as they are.
				a_Value = new InputGate( "INVALID_GATE", typeof( float ) );
			}

			InputGate typedValue = (InputGate)a_Value;
			a_Serializer.Serialize(ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(OutputGate))]
		static void SerializePropertyOutputGate( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			if( a_Value == null )
			{
				a_Value = new OutputGate( "INVALID_GATE", typeof( float ) );
			}

			OutputGate typedValue = (OutputGate)a_Value;
			a_Serializer.Serialize(ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(UnityEngine.GameObject))]
		static void SerializePropertyGameObject( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			UnityEngine.GameObject typedValue = (UnityEngine.GameObject)a_Value;
			a_Serializer.Serialize(ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(DalreDex.Dungeon.VisualScriptingPrimitives.DungeonTriggerVolume))]
		static void SerializePropertyDungeonTriggerVolume( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			var typedValue = (DalreDex.Dungeon.VisualScriptingPrimitives.DungeonTriggerVolume)a_Value;
			// Component properties go through SerializeComponentReference, which stores the owning
			// GameObject instead of the component itself.
			a_Serializer.SerializeComponentReference( ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(DalreDex.Dungeon.VisualScriptingPrimitives.DungeonMovableObject))]
		static void SerializePropertyDungeonMovableObject( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			var typedValue = (DalreDex.Dungeon.VisualScriptingPrimitives.DungeonMovableObject)a_Value;
			a_Serializer.SerializeComponentReference( ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(UnityEngine.Vector3))]
		static void SerializePropertyVector3( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			UnityEngine.Vector3 typedValue = (UnityEngine.Vector3)a_Value;
			a_Serializer.Serialize(ref typedValue );
			a_Value = typedValue;
		}

		[ValueSerializerFunction(typeof(UnityEngine.Plane))]
		static void SerializePropertyPlane( VisualScriptingSerializer a_Serializer, ref object a_Value )
		{
			// Plane is a struct, so normal and then distance are serialized through locals and the
			// modified copy is reboxed into a_Value.
			UnityEngine.Plane typedValue = (UnityEngine.Plane)a_Value;

			UnityEngine.Vector3 normal = typedValue.normal;
			a_Serializer.Serialize( ref normal );
			typedValue.normal = normal;

			float distance = typedValue.distance;
			a_Serializer.Serialize( ref distance );
			typedValue.distance = distance;
			a_Value = typedValue;
		}

		#endregion

		/// <summary>
		/// This static initializer runs the reflection scan once, when the type is initialized. An
		/// exception thrown during the scan surfaces as a TypeInitializationException.
		/// </summary>
		private static Dictionary<Type, MethodInfo> ms_SerializationDictionary = CreateSerializationDictionary();

		#region Serialization Helpers

		/// <summary>
		/// Layout: the component Type, a bool presence flag, and, only when the flag is true, the
		/// owning GameObject's path.
		/// </summary>
		public void SerializeComponentReference<COMPONENT_TYPE>( ref COMPONENT_TYPE a_Component ) 
			where COMPONENT_TYPE : UnityEngine.Component
		{
			if( this.SerializationState == ESerializerState.Read )
			{
				System.Type componentType = null;
				this.Serialize( ref componentType );
				// The stored type must equal COMPONENT_TYPE exactly, so a subclass or a base class
				// fails this check.
				Assert.Check( componentType == typeof(COMPONENT_TYPE), "Component type mismatch while trying to deserialize component reference." );

				bool isCommponentRef = false;
				this.Serialize( ref isCommponentRef );

				// When the stored flag is false, a_Component is left as it was rather than set to
				// null.
				if( isCommponentRef )
				{
					UnityEngine.GameObject go = null;
					Serialize( ref go );
					Assert.Check( go != null, "Unable to deserialze component reference. Could not find game object" );
					// GetComponent returns the first component of that type on the object, so only
					// one such component per GameObject can be told apart.
					a_Component = (COMPONENT_TYPE)go.GetComponent(componentType);
					Assert.Check( a_Component != null, "Unable to deserialize component reference. GameObject " + go.name + " does not have component of type " + componentType );
				}
			}
			else if( this.SerializationState == ESerializerState.Write  )
			{
				System.Type componentType = typeof(COMPONENT_TYPE);
				this.Serialize( ref componentType );

				bool isCommponentRef = a_Component != null;
				this.Serialize( ref isCommponentRef );
				
				if( isCommponentRef )
				{
					UnityEngine.GameObject go = a_Component.gameObject;
					Serialize( ref go );
				}
			}
		}

		#endregion
	}
}
