/*
 * Holds the saved data of one level for one save type, as a list of entries. Each entry pairs an
 * object's GUID with a memory stream of that object's serialized state. The manager finds or
 * creates an object's stream by GUID, rewrites it on save, and reads each entry back in list order
 * on load. GUIDs are matched by value, and adding a second entry for the same GUID trips an
 * assertion.
 */
using DalreDex.Core.Serialization;
using System;
using System.Collections.Generic;
using System.IO;

namespace DalreDex.Saving
{
    public class SavableGameObjectLevelState
    {
        public class ObjectMemoryEntry
        {
            private SavableGameObjectGuid m_SaveObjectID;
            private MemoryStream m_MemoryStream;

            public ObjectMemoryEntry(SavableGameObjectGuid a_SaveObjectID)
            {
                m_SaveObjectID = a_SaveObjectID;
                m_MemoryStream = new MemoryStream();
            }

            public SavableGameObjectGuid SaveObjectID
            {
                get { return m_SaveObjectID; }
            }

            public MemoryStream MemoryStream
            {
                get { return m_MemoryStream; }
            }

            public void SetData(SavableGameObjectGuid a_SaveObjectID, MemoryStream a_ObjectData)
            {
                m_SaveObjectID = a_SaveObjectID;
                m_MemoryStream = a_ObjectData;
            }
        }

        /// <summary>
        /// Default ID that stays until a constructor or SetLevelID sets the real one.
        /// FindLevelState matches on this value.
        /// </summary>
        private String m_LevelName = "LEVEL_NAME_NOT_SET";
        private List<ObjectMemoryEntry> m_MemoryStreamList = new List<ObjectMemoryEntry>();

        public SavableGameObjectLevelState() {}

        public SavableGameObjectLevelState(string a_LevelName)
        {
            m_LevelName = a_LevelName;
        }

        public String LevelID
        {
            get { return m_LevelName; }
        }

        /// <summary>
        /// Linear search by GUID value. It returns null when no entry matches, and callers use that
        /// to decide whether to create one.
        /// </summary>
        public MemoryStream FindMemoryStreamForSaveObjectID(SavableGameObjectGuid a_SaveObjectID)
        {
            ObjectMemoryEntry memoryEntry = m_MemoryStreamList.Find(obj => obj.SaveObjectID == a_SaveObjectID);
            MemoryStream memoryStream = null;

            if (memoryEntry != null)
            {
                memoryStream = memoryEntry.MemoryStream;
            }
            return memoryStream;
        }

        /// <summary>
        /// Goes through AddMemoryEntry, so creating a stream for a GUID that already has one trips
        /// the duplicate assertion.
        /// </summary>
        public MemoryStream CreateMemoryStreamForSaveObjectID(SavableGameObjectGuid a_SaveObjectID)
        {
            ObjectMemoryEntry newEntry = new ObjectMemoryEntry(a_SaveObjectID);

            AddMemoryEntry(newEntry);
            return newEntry.MemoryStream;
        }

        /// <summary>
        /// Drops every entry. An object that is not saved again afterwards has no data in this
        /// state on the next load.
        /// </summary>
        public void DeleteAllMemoryStreams()
        {
            m_MemoryStreamList.Clear();
        }

        public int GetNumberOfEntries()
        {
            return m_MemoryStreamList.Count;
        }

        /// <summary>
        /// Uses the List indexer, so an index outside 0 to GetNumberOfEntries() - 1 throws.
        /// </summary>
        public ObjectMemoryEntry GetEntryByIndex(int a_Index)
        {
            return m_MemoryStreamList[a_Index];
        }

        public void AddMemoryEntry(ObjectMemoryEntry a_Entry)
        {
            Core.Assert.Check(FindMemoryStreamForSaveObjectID(a_Entry.SaveObjectID) == null, "Could not add object memory entry. Duplicate save object ID detected");
            m_MemoryStreamList.Add(a_Entry);
        }

        public void SetLevelID(String a_LevelID)
        {
            m_LevelName = a_LevelID;
        }

        public void LoadStatesFrom(SavableObjectSerializer a_Serializer)
        {
        }

        public void SaveStatesTo(SavableObjectSerializer a_Serializer)
        {
        }
    }
}
