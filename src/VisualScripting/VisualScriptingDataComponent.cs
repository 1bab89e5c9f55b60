/*
 * Keeps the visual scripting systems of one level and moves their data between Unity Resources,
 * byte arrays and the systems. CreateAllAvailableSystems has to run first: it records the level
 * name that later static loads and saves use, then builds one system per TextAsset in the level
 * folder and restores that system's static data. Runtime data is written as a system count
 * followed by one chunk per system, holding its name and its own runtime data, and it is read back
 * by matching those names. Signal hands a message to every system held.
 */
using UnityEngine;
using System.Collections.Generic;
using DalreDex.Core;

namespace DalreDex.VisualScripting
{
	public class VisualScriptingDataComponent : MonoBehaviour
	{
		private const string VISUAL_SCRIPTING_TEMP_DATA_EXTENSION	= ".bin";
		private const string VISUAL_SCRIPTING_DATA_EXTENSION		= ".bytes";

		/// <summary>
		/// Systems are kept in load or creation order. SaveRuntimeData writes them in this order,
		/// but LoadRuntimeData matches them by name, so the order does not have to survive a round
		/// trip.
		/// </summary>
		private	List<VisualScriptingSystem>		m_Systems		= new List<VisualScriptingSystem>();

		/// <summary>
		/// Set only by CreateAllAvailableSystems. LoadStaticData and SaveStaticData read this field
		/// instead of taking a level parameter.
		/// </summary>
		private	string							m_LevelName		= string.Empty;

		/// <summary>
		/// Where data should be serialized to and deserialized from in the Resources folder
		/// </summary>
		string GetVisualScriptingResourcePath( string a_LevelName )
		{
			// For example, level "Cave" gives "Levels/VSData_Cave/". The trailing slash lets a
			// system name be appended directly.
			return "Levels/VSData_" + a_LevelName + "/";
		}

		/// <summary>
		/// Where data should be serialized to and deserialized from in the Resources folder
		/// </summary>
		string GetVisualScriptingAbsoluteResourcePath( string a_LevelName )
		{
			// Prefixes the project folder, so level "Cave" gives
			// "Assets/Resources/Levels/VSData_Cave/".
			return "Assets/Resources/" + GetVisualScriptingResourcePath(a_LevelName);
		}

		/// <summary>
		/// Saving static data is not supported outside of the editor.
		/// </summary>
		void SetStaticData( string a_LevelName, string a_SystemName, byte[] a_StaticData )
		{
			// Every call ends in Assert.Fail, so SaveStaticData and SaveAllStaticData do not write
			// static data from here.
			Assert.Fail( "Cannot save Visual Scripting data outside of the unity editor" );
		}

		private TextAsset FindAssetForVisualScriptingSystem( string a_LevelName, string a_SystemName )
		{
			// Resources paths carry no file extension, so system "Door" in level "Cave" loads
			// "Levels/VSData_Cave/Door". Resources.Load returns null when no such asset exists.
			return Resources.Load<TextAsset>( GetVisualScriptingResourcePath(a_LevelName) + a_SystemName );
		}

		byte[] GetStaticData( string a_LevelName, string a_SystemName)
		{

			TextAsset textAsset = FindAssetForVisualScriptingSystem( a_LevelName, a_SystemName );

			// A missing asset is reported here through the assert rather than as a null
			// dereference on the next line.
			Assert.Check( textAsset != null, "Could not find static system data for visual scripting system " + a_SystemName );

			return textAsset.bytes;
		}

		public void CreateAllAvailableSystems( string a_LevelName )
		{
			Debug.Log( ("CreateAllAvailableSystems: " + a_LevelName ));

			// Clearing first means a repeated call replaces the set of systems instead of adding
			// to it. The level name must be stored before LoadStaticData below, because that
			// method reads it.
			m_Systems.Clear();
			m_LevelName = a_LevelName;

			string path = GetVisualScriptingResourcePath(a_LevelName);
			// LoadAll returns every TextAsset in that folder. Each asset becomes one system named
			// after the asset, which is the file name without its extension.
			TextAsset[] visualScriptingSystemAssets = Resources.LoadAll<TextAsset>( path );

			foreach( var textAsset in visualScriptingSystemAssets )
			{
				string systemName		= textAsset.name;
				var visualScriptingSystem = new VisualScriptingSystem(systemName);
				try
				{
					// The system is added only after its data loads, so one that fails with an
					// AssertException is logged and left out. Other exception types are not caught
					// here.
					LoadStaticData( visualScriptingSystem );
					m_Systems.Add( visualScriptingSystem );
				}
				catch( DalreDex.Core.AssertException e )
				{
					Debug.LogError( "Error loading visual scripting system: " + visualScriptingSystem.SystemName + " Exception: " + e.Message );
				}
			}
		}

		public void CreateNewSystem( string a_LevelName, string a_SystemName )
		{
			// The name must be unused both among the systems in memory and among the stored assets
			// of the given level.
			Assert.Check( m_Systems.Find( obj => obj.SystemName == a_SystemName ) == null, "Could not create system with name " + a_SystemName + " System already exists with that name" );
			Assert.Check( FindAssetForVisualScriptingSystem( a_LevelName, a_SystemName ) == null, "Could not create system with name " + a_SystemName + " Data entry with that name already exists" );

			VisualScriptingSystem visualScriptingSystem = new VisualScriptingSystem(a_SystemName);
			// The new system starts with no elements, and no static data is loaded for it.
			m_Systems.Add(visualScriptingSystem);
		}

		public void DestroySystem( string a_LevelName, VisualScriptingSystem a_System )
		{
			Assert.Fail("DestroySystem can only be called from within the UnityEditor");
		}

		public int GetSystemCount()
		{
			return m_Systems.Count;
		}

		public VisualScriptingSystem GetSystemByIndex( int a_Index )
		{
			// Valid indices run from zero to GetSystemCount() minus one. The List indexer throws
			// ArgumentOutOfRangeException outside that range.
			return m_Systems[a_Index];
		}

		private VisualScriptingSystem FindSystemByName( string a_Name )
		{
			// Returns the first system with that name, or null if there is none.
			return m_Systems.Find(obj => obj.SystemName == a_Name );
		}

		public void LoadStaticData( VisualScriptingSystem a_Target )
		{
			// Uses the stored level name, not one passed by the caller.
			byte[] data = GetStaticData( m_LevelName, a_Target.SystemName );

			var memoryStream = new System.IO.MemoryStream( data );
			var serializer = new VisualScriptingSerializer(memoryStream, DalreDex.Core.Serialization.ESerializerState.Read );

			// RestoreStaticDataFrom destroys the target's current elements before it rebuilds them
			// from the stream.
			a_Target.RestoreStaticDataFrom( serializer );
			memoryStream.Dispose();
		}

		public void SaveStaticData( VisualScriptingSystem a_System )
		{
			var memoryStream = new System.IO.MemoryStream();
			var serializer = new VisualScriptingSerializer(memoryStream, DalreDex.Core.Serialization.ESerializerState.Write);
			a_System.SaveStaticDataTo(serializer);

			// ToArray copies the whole stream contents, whatever the stream's current position.
			byte[] data = memoryStream.ToArray();

			SetStaticData( m_LevelName, a_System.SystemName, data );
			memoryStream.Dispose();
		}

		public void SaveAllStaticData()
		{
			foreach( var system in m_Systems )
			{
				SaveStaticData( system );
			}
		}

		/// <summary>
		/// Reads the layout written by SaveRuntimeData: an int count, then per system a chunk
		/// holding its name followed by that system's runtime data.
		/// </summary>
		public void LoadRuntimeData( byte[] a_Data, DalreDex.Saving.ESaveType a_SaveType )
		{
			var memoryStream	= new System.IO.MemoryStream( a_Data );
			var serializer		= new VisualScriptingSerializer(memoryStream, DalreDex.Core.Serialization.ESerializerState.Read);

			int systemCount = 0;
			serializer.Serialize( ref systemCount );

			for( int i = 0; i < systemCount; ++ i )
			{
				// BeginChunk and EndChunk are paired on both the matched and the unmatched path,
				// mirroring how SaveRuntimeData wraps each system.
				serializer.BeginChunk();

				string systemName = string.Empty;
				serializer.Serialize( ref systemName );
				var system = FindSystemByName( systemName );
				if( system != null )
				{
					system.LoadRuntimeDataFrom( serializer, a_SaveType );
				}
				else
				{
					// Data for a system name that does not exist is only logged as a warning, not
					// treated as an error.
					Debug.LogWarning( "Found serialized runtime data for system " + systemName + " but no system exists with this name" );
				}
				serializer.EndChunk();
			}
		}

		/// <summary>
		/// Writes the count first and then one chunk per system in list order. The layout must stay
		/// in step with LoadRuntimeData.
		/// </summary>
		public byte[] SaveRuntimeData( DalreDex.Saving.ESaveType a_SaveType )
		{
			var memoryStream	= new System.IO.MemoryStream();
			var serializer		= new VisualScriptingSerializer(memoryStream, DalreDex.Core.Serialization.ESerializerState.Write);

			int systemCount = m_Systems.Count;
			serializer.Serialize( ref systemCount );

			for( int i = 0; i < systemCount; ++ i )
			{
				serializer.BeginChunk();
				var system = m_Systems[i];
				string systemName = system.SystemName;
				serializer.Serialize( ref systemName );
				system.SaveRuntimeDataTo( serializer, a_SaveType );
				serializer.EndChunk();
			}

			return memoryStream.ToArray();
		}

		public void Signal<MESSAGE>( MESSAGE a_Message ) where MESSAGE : class 
		{
			foreach( var system in m_Systems )
			{
				// The same message object goes to each system's MultiMessageSignaller, in list
				// order.
				system.MessageSignaller.Signal( a_Message );
			}
		}
	}
}
