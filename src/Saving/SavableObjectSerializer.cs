using DalreDex.Core.Serialization;
using DalreDex.Saving;
using System;
using System.IO;
using System.Linq;

namespace DalreDex.Saving
{
  public class SavableObjectSerializer : BinarySerializerUnity
  {
    public SavableObjectSerializer(Stream a_Stream, ESerializerState a_SerializerState)
      : base(a_Stream, a_SerializerState)
    {
    }

    public void Serialize(ref SavableComponentHeader a_Header)
    {
      if (SerializationState == ESerializerState.Read)
      {
        // On read, a null header is created so callers can pass null; on write it must not be
        // null.
        if (a_Header == null)
        {
          a_Header = new SavableComponentHeader();
        }       
      }

      // Read / Write the component type name.
      string tempTypeName = a_Header.ComponentTypeName;
      // Field order (type name, then version) is the on-disk format and must match between read
      // and write.
      Serialize(ref tempTypeName);
      a_Header.ComponentTypeName = tempTypeName;

      // Read / Write the save object version.
      int tempVersion = (int)a_Header.SaveVersionID;
      Serialize(ref tempVersion);
      a_Header.SaveVersionID = (ESaveVersionId)tempVersion;
    }

    public void Serialize(ref SavableObjectHeader a_Header)
    {
      if (SerializationState == ESerializerState.Read)
      {
        if (a_Header == null)
        {
          a_Header = new SavableObjectHeader();
        }
      }

      // Read / Write the path.
      string tempPath = a_Header.PrefabPath;
      Serialize(ref tempPath);

      // Read / write the save objectID.
      SavableGameObjectGuid selfGuid = a_Header.SavableObjectID;
      Serialize(ref selfGuid);

      // Read / write the parent ID.
      SavableGameObjectGuid parentGuid = a_Header.ParentObjectID;
      Serialize(ref parentGuid);

      // Path and both IDs are applied together after reading, in the same order they were written.
      a_Header.SetData(tempPath, selfGuid, parentGuid);
    }

    public void Serialize(ref SavableGameObjectGuid a_GUID)
    {
      var tempGuid = a_GUID.GetSaveObjectID();
      Serialize(ref tempGuid);
      a_GUID.SetSaveObjectID(tempGuid);
    }

    public void Serialize(ref SavableGameObjectLevelState a_LevelState)
    {
      if (SerializationState == ESerializerState.Read)
      {
        // Load the string from the save state.
        string levelID = "INVALID_LEVEL_ID";
        // Read order mirrors the write branch below: level ID, count, then an ID and byte blob for
        // each entry.
        Serialize(ref levelID);
        a_LevelState.SetLevelID(levelID);

        // Load the number of entries
        int numEntries = 0;
        Serialize(ref numEntries);

        // Read each memory entry and load it's data
        for (int i = 0; i < numEntries; ++i)
        {
          var objID = new SavableGameObjectGuid();
          Serialize(ref objID);

          // Read the binary blob.
          byte[] binaryData = null;
          Serialize(ref binaryData);

          // Now create a memory entry from the loaded data.
          var newEntry = new SavableGameObjectLevelState.ObjectMemoryEntry(objID);
          newEntry.SetData(objID, new MemoryStream(binaryData));
          a_LevelState.AddMemoryEntry(newEntry);
        }
      }
      else
      {
        // Save the level state string.
        string levelID = a_LevelState.LevelID;
        Serialize(ref levelID);

        // How many entries did we have to write out?
        int numEntries = a_LevelState.GetNumberOfEntries();
        // The count is written first so the reader knows how many entries follow.
        Serialize(ref numEntries);
        
        // Write each entry, starting with the Guid then the binary data itself.
        for (int i = 0; i < numEntries; ++i)
        {
          var memoryEntry = a_LevelState.GetEntryByIndex(i);

          // Write out the objectID
          var objectGuid = memoryEntry.SaveObjectID;
          Serialize(ref objectGuid);

          // Write out the binary data.
          byte[] buffer = memoryEntry.MemoryStream.ToArray();
          Serialize(ref buffer);
        }
      }
    }     
  }  
}
