/*
 * Owns the elements of one named visual scripting graph, runs them each update and defines the
 * layout of their static and runtime data. Elements are created by reflection and registered in
 * m_ElementList. QueueElementExecution stages them, and each UpdateSystem call moves staged
 * elements into the active list, updates every active element once and drops those that report
 * ExecutionFinished. Restoring static data destroys all current elements, recreates them from type
 * headers and chunks, rebinds all gates and only then initializes them. Runtime data covers only
 * elements whose save flag matches the save type, and it is keyed by element Guid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Core.Signal;
using DalreDex.Utility;

namespace DalreDex.VisualScripting
{

	public class VisualScriptingSystem
	{
		private string						m_SystemName			= string.Empty;

		/// <summary>
		/// Holds every element of the system. The execution lists below are meant to hold only
		/// members of this list.
		/// </summary>
		private List<ElementBase>			m_ElementList			= new List<ElementBase>();

		/// <summary>
		/// Staging list filled by QueueElementExecution and drained at the start of UpdateSystem.
		/// Queueing while UpdateSystem iterates the active list therefore adds to this list, not to
		/// the one being enumerated.
		/// </summary>
		private	List<ElementBase>			m_QueuedExecutionList	= new List<ElementBase>();
		private List<ElementBase>			m_ExecutionList			= new List<ElementBase>();
		/// <summary>
		/// Finished elements are collected here and removed after the update loop, because removing
		/// from m_ExecutionList inside its foreach would throw InvalidOperationException.
		/// </summary>
		private List<ElementBase>			m_FinishedExecutionList	= new List<ElementBase>();

		public					VisualScriptingSystem( string a_SystemName )
		{
			m_SystemName = a_SystemName;
			this.MessageSignaller	= new MultiMessageSignaller();
		}

		public string				SystemName
		{
			get
			{
				return m_SystemName;
			}
		}

		public MultiMessageSignaller MessageSignaller
		{
			get;
			private set;
		}

		public ElementBase CreateElement<TYPE>( Vector2 a_Position ) where TYPE : ElementBase, new()
		{
			// The ElementBase constraint already guarantees a valid type, so this overload skips
			// the subclass check.
			var element = CreateElement( typeof(TYPE) );
			element.ElementPosition = a_Position;
			return element;
		}

		public ElementBase CreateElement( Type a_Type, Vector2 a_Position )
		{
			// IsSubclassOf is false for ElementBase itself, so only strict subclasses pass.
			Assert.Check( a_Type.IsSubclassOf(typeof(ElementBase)), "Could not create element. Class is not derived from ElementBase" );
			var element = CreateElement( a_Type );
			element.ElementPosition = a_Position;
			return element;
		}

		private ElementBase CreateElement( Type a_Type )
		{
			// Activator.CreateInstance needs a public parameterless constructor. The
			// back-reference to this system is set before the element is registered.
			var element			= (ElementBase)Activator.CreateInstance( a_Type );
			element.System		= this;
			m_ElementList.Add(element);
			return element;
		}

		public void DestroyElement( ElementBase a_Element )
		{
			// The element is destroyed first and then removed from the element list, the staging
			// list and the active list.
			a_Element.Destroy();
			m_ElementList.Remove( a_Element );
			m_QueuedExecutionList.Remove( a_Element );
			m_ExecutionList.Remove( a_Element );
		}

		public ElementBase FindElement( ElementGuid a_Element )
		{
			// Matches by Guid equality and returns null when no element has that Guid.
			return m_ElementList.Find( obj => obj.Guid == a_Element );
		}

		private void DestroyAllElements()
		{
			foreach( var element in m_ElementList )
			{
				element.Destroy();
			}
			m_ElementList.Clear();
			m_QueuedExecutionList.Clear();
			m_ExecutionList.Clear();
		}

		public IList<ElementBase> GetElementList()
		{
			// AsReadOnly returns a wrapper over the live list, so callers see later additions and
			// removals but cannot make them.
			return m_ElementList.AsReadOnly();
		}

		public void RestoreStaticDataFrom( VisualScriptingSerializer a_Serializer )
		{
			// Clears all elements first, so the initial count read below is 0. The count is then
			// overwritten from the stream on read.
			DestroyAllElements();

			int elementCount = m_ElementList.Count;
			a_Serializer.Serialize( ref elementCount );

			for( int i = 0; i < elementCount; ++ i )
			{
				bool success = true;

				ElementSaveHeader saveHeader = new ElementSaveHeader();
				try
				{
					// The header sits outside the element's chunk. An unknown type is logged, and
					// that element is not created.
					a_Serializer.Serialize( ref saveHeader );
				}
				catch( TypeNotFoundException e )
				{
					Debug.LogWarning( "Could not load element in visual scripting system " + this.SystemName + " Error: " + e.Message );
					success = false;
				}

				// The chunk is begun and ended even when the header failed, matching the
				// per-element chunk that SaveStaticDataTo writes.
				a_Serializer.BeginChunk();
				try
				{
					if( success )
					{
						// The private CreateElement is used here, so no position is assigned at
						// this point.
						var element = CreateElement( saveHeader.m_ElementType );
						element.LoadStaticDataFrom( a_Serializer );
					}
				}
				catch( TypeNotFoundException e )
				{
					Debug.LogWarning( "Could not load element in visual scripting system " + this.SystemName + " Error: " + e.Message );
				}
				a_Serializer.EndChunk();
			}

			// we need to rebind all objects before we're initializing them.
			// because e.g. dungeon initialization needs gates to be rebound.
			foreach( var element in m_ElementList )
			{
				element.RebindAllGates();
			}

			// Initialize runs on every element only after every element has had its gates rebound
			// in the loop above.
			foreach( var element in m_ElementList )
			{
				element.Initialize();
			}
		}

		public void SaveStaticDataTo( VisualScriptingSerializer a_Serializer )
		{
			// Writes the element count, then per element a type header outside a chunk and the
			// element's static data inside one.
			int elementCount = m_ElementList.Count;
			a_Serializer.Serialize( ref elementCount );

			for( int i = 0 ; i < elementCount; ++ i )
			{
				var element = m_ElementList[i];

				var saveHeader = ElementSaveHeader.CreateHeader( element );
				a_Serializer.Serialize( ref saveHeader );

				a_Serializer.BeginChunk();
				element.SaveStaticDataTo( a_Serializer );
				a_Serializer.EndChunk();
			}
		}

		/// <summary>
		/// Reads a count, then per element a chunk that starts with its Guid. A Guid with no
		/// matching element is logged and not loaded.
		/// </summary>
		public void LoadRuntimeDataFrom( VisualScriptingSerializer a_Serializer, DalreDex.Saving.ESaveType a_SaveType )
		{
			int runtimeDataSize = 0;
			a_Serializer.Serialize( ref runtimeDataSize );

			for( int i = 0; i < runtimeDataSize; ++ i )
			{
				a_Serializer.BeginChunk();
				ElementGuid objectID = ElementGuid.Invalid;
				a_Serializer.Serialize( ref objectID );

				var element = FindElement( objectID );
				if( element != null )
				{
					element.LoadRuntimeDataFrom( a_Serializer );
				}
				else
				{
					Debug.LogWarning( "Found runtime serialization data for element " + objectID.ToString() + " but could not find element in system " + m_SystemName );
				}
				a_Serializer.EndChunk();
			}
		}
			
		public void SaveRuntimeDataTo( VisualScriptingSerializer a_Serializer, DalreDex.Saving.ESaveType a_SaveType )
		{
			// Elements are filtered first so that the count written below equals the number of
			// chunks that follow.
			var elementsToSerialize =  new List<ElementBase>();

			foreach( var element in m_ElementList )
			{
				if( ShouldSerializeRuntime(element,a_SaveType) == true )
				{
					elementsToSerialize.Add( element );
				}
			}

			int runtimeDataSize = elementsToSerialize.Count;
			a_Serializer.Serialize( ref runtimeDataSize );

			foreach( var element in elementsToSerialize )
			{
				a_Serializer.BeginChunk();
				ElementGuid elementID = element.Guid;
				a_Serializer.Serialize( ref elementID );
				element.SaveRuntimeDataTo( a_Serializer );
				a_Serializer.EndChunk();
			}
		}

		private bool ShouldSerializeRuntime( ElementBase a_Element, DalreDex.Saving.ESaveType a_SaveType )
		{
			bool serialize = false;
			switch( a_SaveType )
			{
			case DalreDex.Saving.ESaveType.GlobalPersistent:
				// The flag must equal the save type. For example, an element flagged
				// DungeonPersistent is written only for DungeonPersistent saves and is skipped for
				// GlobalPersistent and SaveOnly saves.
				serialize = a_Element.RuntimeSaveFlag == ERuntimeSaveFlag.GlobalPersistent;
				break;
			case DalreDex.Saving.ESaveType.DungeonPersistent:
				serialize = a_Element.RuntimeSaveFlag == ERuntimeSaveFlag.DungeonPersistent;
				break;
			case DalreDex.Saving.ESaveType.SaveOnly:
				serialize = a_Element.RuntimeSaveFlag == ERuntimeSaveFlag.SaveOnly;
				break;
			default:
				// An unlisted save type is reported by the assert, and the element is not
				// serialized.
				Assert.Fail( "Unknown ESaveType in ShouldSerializeRuntime " + a_SaveType );
				break;
			}
			return serialize;
		}

		public void QueueElementExecution( ElementBase a_Element)
		{
			// The element must belong to this system. Queueing it again before the next update is
			// ignored, so it still runs only once.
			Assert.Check( m_ElementList.Contains(a_Element), "Trying to queue an element for execution that is not in  the system" );
			if( !this.m_QueuedExecutionList.Contains( a_Element ) )
			{
				this.m_QueuedExecutionList.Add( a_Element );
			}
		}
		
		public void UpdateSystem()
		{
			foreach( var element in m_QueuedExecutionList )
			{
				// An element that is already active is not added a second time.
				if( !m_ExecutionList.Contains(element))
				{
					m_ExecutionList.Add( element );
				}
			}
			m_QueuedExecutionList.Clear();

			foreach( var element in m_ExecutionList )
			{
				// Elements update in the order they became active. Any element that does not
				// report ExecutionFinished stays active for the next call.
				EElementUpdateResult result = element.Update();
				if( result == EElementUpdateResult.ExecutionFinished )
				{
					m_FinishedExecutionList.Add( element );
				}
			}

			foreach( var element in m_FinishedExecutionList )
			{
				m_ExecutionList.Remove( element );
			}
			m_FinishedExecutionList.Clear();
		}
	}
}
