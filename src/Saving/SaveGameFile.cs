/*
 * Owns the file stream and SavableObjectSerializer for one save file and handles its header: a
 * marker string followed by an integer version ID. OpenFileForSaving creates or truncates the file
 * and writes the header. OpenFileForLoading opens the file for reading, checks the marker and
 * refuses versions newer than SAVE_VERSION_LATEST. After a successful open, callers stream their
 * chunks through Serializer and then call Close, which flushes and closes the stream.
 */
namespace DalreDex.Saving
{
    using System;
    using System.IO;
    using DalreDex.Core.Serialization;
    using UnityEngine;

    public class SaveGameFile
    {
        /// <summary>
        /// First value in every save; loading compares against it to spot files not written by
        /// OpenFileForSaving.
        /// </summary>
        private const string SAVE_VERSION_HEADER = "SaveVersionId";

        /// <summary>
        /// Saving stamps SAVE_VERSION_0_1 here; loading sets it from the file.
        /// </summary>
        private ESaveVersionId m_CurrentSaveVersionId;
        private FileStream m_FileStream;
        private SavableObjectSerializer m_ObjectSerializer;

        public ESaveVersionId CurrentSaveVersionId
        {
            get { return m_CurrentSaveVersionId; }
            private set { m_CurrentSaveVersionId = value; }
        }

        public SavableObjectSerializer Serializer
        {
            get { return m_ObjectSerializer; }
        }

        public void OpenFileForSaving(string a_SaveFilepath)
        {
            m_CurrentSaveVersionId = ESaveVersionId.SAVE_VERSION_0_1;

            m_FileStream = new FileStream(a_SaveFilepath, FileMode.Create, FileAccess.Write);
            m_FileStream.SetLength(0);
            m_ObjectSerializer = new SavableObjectSerializer(m_FileStream, ESerializerState.Write);

            // Serialize takes its argument by ref, so the constant is copied into a local first.
            string versionHeader = SAVE_VERSION_HEADER;
            m_ObjectSerializer.Serialize(ref versionHeader);
            // Stored as an int; loading casts it back to ESaveVersionId.
            int versionId = (int)m_CurrentSaveVersionId;
            m_ObjectSerializer.Serialize(ref versionId);
        }

        /// <summary>
        /// Reports failure by returning false instead of throwing. The stream may be left open on
        /// failure, so callers still call Close.
        /// </summary>
        public bool OpenFileForLoading(string a_SaveFilepath)
        {
            bool result = true;

            try
            {
                m_FileStream = new FileStream(a_SaveFilepath, FileMode.Open, FileAccess.Read);
                m_ObjectSerializer = new SavableObjectSerializer(m_FileStream, ESerializerState.Read);

                string versionHeader = String.Empty;
                m_ObjectSerializer.Serialize(ref versionHeader);

                if (versionHeader != SAVE_VERSION_HEADER)
                {
                    Debug.LogError("Could not load save file. Header corrupted");
                    result = false;
                }

                if (result)
                {
                    // Read only after the marker matched, since otherwise the bytes that follow
                    // are not a known version field.
                    int versionId = 0;
                    m_ObjectSerializer.Serialize(ref versionId);
                    CurrentSaveVersionId = (ESaveVersionId)versionId;
                    Debug.Log("Using save version " + CurrentSaveVersionId.ToString());

                    // Any version ID above SAVE_VERSION_LATEST counts as newer and is refused. The check
                    // follows SAVE_VERSION_LATEST, so it stays current when that is repointed.
                    if (CurrentSaveVersionId > ESaveVersionId.SAVE_VERSION_LATEST)
                    {
                        Debug.LogError("Could not load save file. Save game was made with a newer version of the game.");
                        result = false;
                    }
                }

            }
            catch(Exception e)
            {
                // Any exception here, such as a missing file or a short read, becomes a false
                // result with the message logged.
                result = false;
                Debug.LogError("Unable to load save file at location " + a_SaveFilepath + ". Exception: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Does nothing if no stream was ever assigned, e.g. when opening the file threw.
        /// </summary>
        public void Close()
        {
            if (m_FileStream != null)
            {
                m_FileStream.Flush();
                m_FileStream.Close();
            }
        }
    }
}
