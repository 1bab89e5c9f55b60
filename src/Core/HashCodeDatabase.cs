using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DalreDex.Core.Serialization;

namespace DalreDex.Core {
	/// <summary>
	/// Maps each hash back to the values that produced it, and is persisted to a file in the
	/// working directory.
	/// </summary>
	public class HashCodeDatabase : LazySingleton<HashCodeDatabase> {
		// ==================================================================================================================================================================

		const string HASHCODE_DATABASE_FILE = "HashCodeDatabase.bin";

		public enum DatabaseMode {
			ReadWrite,
			ReadOnly
		}

		// Only allows the value types stored in the database to be read back
		private sealed class HashCodeValueBinder : SerializationBinder {
			/// <summary>
			/// Limits deserialisation to string and ulong, the only two value types AddToDatabase
			/// accepts; any other type aborts the load.
			/// </summary>
			public override Type BindToType(string a_AssemblyName, string a_TypeName) {
				if(a_TypeName == typeof(string).FullName) { return typeof(string); }
				if(a_TypeName == typeof(ulong).FullName) { return typeof(ulong); }
				throw new SerializationException("Unexpected type in hash code database " + a_TypeName);
			}
		}

		// ==================================================================================================================================================================

		private DatabaseMode m_Mode;
		/// <summary>
		/// Equal hashes map to one list holding at most one string and one ulong, since
		/// AddToDatabase skips a second entry of the same type.
		/// </summary>
		private Dictionary<HashCode, List<object>> m_HashCodeDatabase = new Dictionary<HashCode, List<object>>();
		
		// ==================================================================================================================================================================
		
		public DatabaseMode Mode { get { return m_Mode; } set { m_Mode = value; } }
		
		// ==================================================================================================================================================================
		
		protected override void Initialize() {		
			// Runs once, the first time GetInstance is called; a missing file leaves the database
			// empty.
			LoadDatabase(HASHCODE_DATABASE_FILE);
		}		

        // ========================================================================================
        // ========================================================================================
        // ========================================================================================
        // ========================================================================================

		public void SignalHashCodeCreated(HashCode a_HashCode, string a_Value) {
			// In ReadOnly mode new hashes are silently ignored, not queued.
			if(m_Mode == DatabaseMode.ReadWrite) { AddToDatabase(a_HashCode, a_Value, typeof(string)); }
		}
		
		public void SignalHashCodeCreated(HashCode a_HashCode, ulong a_Value) {
			if(m_Mode == DatabaseMode.ReadWrite) { AddToDatabase(a_HashCode, a_Value, typeof(ulong)); }
		}	
		
		public string TranslateHashCode(HashCode a_HashCode, bool a_FormatMultiLine) {
			string output = "HashCode Not Found In Database!";
			
			List<object> values;
			if(m_HashCodeDatabase.TryGetValue(a_HashCode, out values)) {
				int count = 0;
				if(a_FormatMultiLine) {
					output = "{ \n";
					foreach(object value in values) {
						output = output + "\t["+count+"] => (" + value.ToString() + ") \n";
						++count;
					}
					output = output + "}";
				} else {
					output = "{ ";
					foreach(object value in values) {
						output = output + "["+count+"] => (" + value.ToString() + ") ";
						++count;
					}
					output = output + "}";
				}
			}
			return output;
		}

		// ========================================================================================
		private void AddToDatabase(HashCode a_HashCode, object a_Value, Type a_Type) {
			// Every new key or new value rewrites the whole file right away, so the cost of each
			// addition grows with the database size.
			if(!m_HashCodeDatabase.ContainsKey(a_HashCode)) {
				// Create new list of values
				List<object> newList = new List<object>();
				// Add value to to the list
				newList.Add(a_Value);
				// Associate new list of values with the appropriate hashcode
				m_HashCodeDatabase.Add(a_HashCode, newList);
				// Save database.
				SaveDatabase(HASHCODE_DATABASE_FILE);
			} else {
				// Get values list the hashcode points too
				// NOTE: If there is a possibility that hashcode could equal another of the 
				// same type check it against all the values to ensure only a unquie entry is added.
				// This could happen a problem if string "filename.mesh" was added and then 
				// string "filename2.mesh" was added. As a long as only unique entries are added this
				// will preven such a thing.
				List<object> valuesList;
				m_HashCodeDatabase.TryGetValue(a_HashCode, out valuesList);
				bool hasAdded = false;
				foreach(object value in valuesList) {
					if(a_Type == typeof(string)) {
						if(a_Type == value.GetType()) {
							hasAdded = true;
							// Another value of the same type under this hash is reported as a
							// collision, but the stored value is kept and the new one is dropped.
							Assert.Check(((string)value == (string)a_Value), "HashCodeDatabase found collision "+value+" and "+a_Value);
						}
					} else if(a_Type == typeof(ulong)) {
						if(a_Type == value.GetType()) {
							hasAdded = true;
							Assert.Check(((ulong)value == (ulong)a_Value), "HashCodeDatabase found collision "+value+" and "+a_Value);
						}
					} else {
						// Throws, unlike the Check calls, so an unsupported type stops the add
						// before anything is saved.
						Assert.Fail("Could not check database for collisions. Unknown HashCode value type "+a_Type);
					}
				}
				// If no other entry of same type was found in list attempt to add it and save database
				if(!hasAdded) {
					valuesList.Add(a_Value);
					SaveDatabase(HASHCODE_DATABASE_FILE);
				}
			}	
		}

		private void LoadDatabase(string a_Filename) {
			// Set to read so that no writes happen during load
			DatabaseMode storedMode = m_Mode;
			// Kept ReadOnly while loading, so no loaded value can trigger a save back into the
			// file being read.
			m_Mode = DatabaseMode.ReadOnly;
			
			// Try to load. If no file found that is okay. We don't need a database.
			bool metaFileFound = true;
			FileStream dbFile = null;
			try {
				dbFile = new FileStream(a_Filename, FileMode.Open, FileAccess.Read, FileShare.None);
			} catch (FileNotFoundException) {
				metaFileFound = false;
			}

			// If we did find a hashcode database file then open it up and write all the values to the database.
			if(metaFileFound) {
				// The layout must match SaveDatabase exactly: entry count, then per entry the
				// hash, value count and each value in BinaryFormatter form.
				BinaryFormatter dbre = new BinaryFormatter();
				dbre.Binder = new HashCodeValueBinder();
				BinarySerializer metadataBinSerializer = new BinarySerializer(dbFile, ESerializerState.Read);
				
				// Replaces any existing entries rather than merging with them.
				m_HashCodeDatabase = new Dictionary<HashCode, List<object>>();
				int count = 0;
				metadataBinSerializer.Serialize(ref count);
				for(int iResourceIndex = 0; iResourceIndex < count; ++iResourceIndex) {
					HashCode hashCode = HashCode.Invalid;
					metadataBinSerializer.Serialize(ref hashCode);
					
					int valueCount = 0;
					metadataBinSerializer.Serialize(ref valueCount);
					List<object> valueList = new List<object>(valueCount);
					for(int iValueIndex = 0; iValueIndex < valueCount; ++iValueIndex) {
						object readValue = dbre.Deserialize(dbFile);
						valueList.Add(readValue);
					}
					// Throws if the file holds the same hash twice.
					m_HashCodeDatabase.Add(hashCode, valueList);
				}
		
				// Done reading from the meta file so dispose of the serializer and close the stream
				metadataBinSerializer.Dispose();
				dbFile.Close();
			}
			// Set back to original mode so hash codes can be added again.
			m_Mode = storedMode;
		}

		private void SaveDatabase(string a_Filename) {
			// Create the file to write too. there will always be one so no checks required
			FileStream dbFile = new FileStream(a_Filename, FileMode.Create, FileAccess.Write, FileShare.None);
			BinaryFormatter dbwr = new BinaryFormatter();
			BinarySerializer metadataBinSerializer = new BinarySerializer(dbFile, ESerializerState.Write);
			
			int count = m_HashCodeDatabase.Count;
			metadataBinSerializer.Serialize(ref count);
			foreach(KeyValuePair<HashCode, List<object>> current in m_HashCodeDatabase) {
				HashCode hashCode = current.Key;
				metadataBinSerializer.Serialize(ref hashCode);
				
				List<object> valueList = current.Value;
				int valueCount = valueList.Count;
				metadataBinSerializer.Serialize(ref valueCount);
				for(int iValueIndex = 0; iValueIndex < valueCount; ++iValueIndex) {
					object value = valueList[iValueIndex];
					dbwr.Serialize(dbFile, value);
				}
			}
			metadataBinSerializer.Dispose();
			dbFile.Close();
		}		
	}
}
