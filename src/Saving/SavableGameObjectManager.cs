/*
 * Moves the savable objects of the current level chunk to and from per-level memory streams held
 * in a SaveGameChunkDungeonState. Saving clears the level states chosen by the flags. It then
 * writes each allowed object into the stream for its GUID and save type, as a header followed by
 * the object's own state. Loading reads back every entry of each allowed save type, reuses the
 * object with that GUID or instantiates its prefab, and restores it. Only after all of them are
 * restored does it call OnSaveStateRestored on each, so parent links can resolve. ESaveType values
 * are walked as a numeric range from SaveOnly up to the highest savable type.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Dungeon;
using DalreDex.Dungeon.Level;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace DalreDex.Saving
{
    public class SavableGameObjectManager
    {
        private DungeonLevelManager m_LevelManager;
        private SaveGameChunkDungeonState m_SaveGameState = new SaveGameChunkDungeonState();

        public SavableGameObjectManager(DungeonLevelManager a_LevelManager, SaveGameChunkDungeonState a_DungeonStateData)
        {
            m_LevelManager = a_LevelManager;
            m_SaveGameState = a_DungeonStateData;
        }

        public SaveGameChunkDungeonState GetDungeonStateSaveGameChunk()
        {
            return m_SaveGameState;
        }

        /// <summary>
        /// Searches only the objects known to the level's object manager, not the whole scene.
        /// Returns null when no GUID matches.
        /// </summary>
        public SavableGameObject FindSavableGameObjectInSceneByGuid(SavableGameObjectGuid a_Guid)
        {
            var savableObjectsInScene = GetSavableObjectsInLevelChunk();

            SavableGameObject savableObject = null;
            foreach (var obj in savableObjectsInScene)
            {
                if (obj.SaveObjectID == a_Guid)
                {
                    savableObject = obj;
                    break;
                }
            }
            return savableObject;
        }

        /// <summary>
        /// Checks every SavableGameObject found in the scene and logs each one whose GUID was
        /// already seen. List.Contains uses the overridden Equals, so GUIDs match by value.
        /// </summary>
        public static bool SceneContainsDuplicateGuids()
        {
            bool containsDuplicateIDs = false;
            List<SavableGameObjectGuid> guidList = new List<SavableGameObjectGuid>();
            var savableObjectsInScene = GetSavableObjectsInScene();
            foreach (SavableGameObject savableObject in savableObjectsInScene)
            {
                if (!guidList.Contains(savableObject.SaveObjectID))
                {
                    guidList.Add(savableObject.SaveObjectID);
                }
                else
                {
                    Debug.LogError("Found GUID on object '" + savableObject.name + "' that collides with another savable guid in the scene");
                    containsDuplicateIDs = true;
                }
            }
            return containsDuplicateIDs;
        }

        public void SaveAllObjectsInLevel(DungeonLevelChunk a_LevelChunk, ESaveLoadFlags a_SaveFlags)
        {
            Assert.Check(!SceneContainsDuplicateGuids(), "Scene contains duplicate ID's, Unable to save");

            // Because of this clearing, objects that left the chunk since the last save lose their
            // entries; only the objects saved below get one again.
            ClearLevelObjectMemoryStreamsForSaveLoadFlags(a_LevelChunk, a_SaveFlags);
            SavableGameObject[] savableObjectsInLevelChunk = GetSavableObjectsInLevelChunk();
            foreach (var savableGameObject in savableObjectsInLevelChunk)
            {
                // An object of the all type is saved under every save type from SaveOnly upward,
                // each time into that type's own stream.
                if (savableGameObject.SaveType == SaveTypeUtilities.GetAllSaveType())
                {
                    for (ESaveType saveType = ESaveType.SaveOnly; saveType <= SaveTypeUtilities.GetHighestSavableType(); ++saveType)
                    {
                        MemoryStream memoryStream = GetMemoryStreamForObjectInLevel(a_LevelChunk.LevelID, savableGameObject, saveType);
                        SaveObjectToStream(savableGameObject, memoryStream, saveType);
                    }
                }
                else if (CanLoadOrSave(savableGameObject.SaveType, a_SaveFlags))
                {
                    MemoryStream memoryStream = GetMemoryStreamForObjectInLevel(a_LevelChunk.LevelID, savableGameObject, savableGameObject.SaveType);
                    SaveObjectToStream(savableGameObject, memoryStream, savableGameObject.SaveType);
                }
            }
        }

        public void LoadAllObjectsInLevel(DungeonLevelChunk a_LevelChunk, ESaveLoadFlags a_LoadFlags)
        {
            List<SavableGameObject> objectsToInitialize = new List<SavableGameObject>();
            // An object saved under several save types is restored once per allowed type and is
            // added to the list each time.
            for (ESaveType saveType = ESaveType.SaveOnly; saveType <= SaveTypeUtilities.GetHighestSavableType(); ++saveType)
            {
                if (CanLoadOrSave(saveType, a_LoadFlags))
                {
                    SavableGameObjectLevelState levelState = m_SaveGameState.FindLevelState(a_LevelChunk.LevelID, saveType);
                    if (levelState != null)
                    {
                        for (int i = 0; i < levelState.GetNumberOfEntries(); i++)
                        {
                            SavableGameObjectLevelState.ObjectMemoryEntry entry = levelState.GetEntryByIndex(i);
                            SavableGameObject savableObject = LoadObjectFromMemoryEntry(a_LevelChunk, entry, saveType);
                            Assert.Check(savableObject != null, "Got a null restored object");
                            objectsToInitialize.Add(savableObject);
                        }
                    }
                }
            }

            // Initialize all objects after they are restored
            foreach (SavableGameObject savableObject in objectsToInitialize)
            {
                savableObject.OnSaveStateRestored();
            }
        }

        /// <summary>
        /// The all type always passes. Example: with only the LevelOnly flag set, DungeonPersistent
        /// and GlobalPersistent give true and SaveOnly gives false. An unknown type trips
        /// Assert.Fail and gives false.
        /// </summary>
        private bool CanLoadOrSave(ESaveType a_SaveableObjectSaveType, ESaveLoadFlags a_LoadSaveFlags)
        {
            bool canLoadOrSave = false;
            if (a_SaveableObjectSaveType == SaveTypeUtilities.GetAllSaveType())
            {
                canLoadOrSave = true;
            }
            else
            {
                switch (a_SaveableObjectSaveType)
                {
                    case ESaveType.DungeonPersistent:
                        // Intentional fall-through
                    case ESaveType.GlobalPersistent:
                        if ((a_LoadSaveFlags & ESaveLoadFlags.LevelOnly) != 0)
                        {
                            canLoadOrSave = true;
                        }
                        break;
                    case ESaveType.SaveOnly:
                        if ((a_LoadSaveFlags & ESaveLoadFlags.SaveOnly) != 0)
                        {
                            canLoadOrSave = true;
                        }
                        break;
                    default:
                        Assert.Fail("Invalid ESaveType " + a_SaveableObjectSaveType);
                        break;
                }
            }
            return canLoadOrSave;
        }

        private void SaveObjectToStream(SavableGameObject a_Object, MemoryStream a_Stream, ESaveType a_SaveType)
        {
            // Truncates the reused stream so that bytes from an earlier, longer save cannot remain
            // after the new data.
            a_Stream.SetLength(0);
            SavableObjectSerializer objSerializer = new SavableObjectSerializer(a_Stream, ESerializerState.Write);
            // The header goes first because LoadObjectFromMemoryEntry reads it before the object
            // state.
            SavableObjectHeader header = SavableObjectHeader.CreateHeaderForObject(a_Object);
            objSerializer.Serialize(ref header);
            a_Object.SaveState(objSerializer, a_SaveType);
        }

        private SavableGameObject LoadObjectFromMemoryEntry(DungeonLevelChunk a_LevelChunk, SavableGameObjectLevelState.ObjectMemoryEntry a_MemoryEntry, ESaveType a_SaveType)
        {
            // Rewinds the stream, because a stream that was just written is left positioned at its
            // end.
            a_MemoryEntry.MemoryStream.Seek(0, SeekOrigin.Begin);
            SavableObjectSerializer objSerializer = new SavableObjectSerializer(a_MemoryEntry.MemoryStream, ESerializerState.Read);
            SavableObjectHeader header = null;
            objSerializer.Serialize(ref header);

            // Objects still present in the chunk are restored in place; only missing ones are
            // re-created from the header's prefab path.
            SavableGameObject savableObject = FindSavableGameObjectInSceneByGuid(a_MemoryEntry.SaveObjectID);
            if (savableObject == null)
            {
                savableObject = CreateSavableObjectFromHeader(a_LevelChunk, header);
            }
            Core.Assert.Check(savableObject != null, "Could not restore savable object. Not found in scene and could not create from header. Header Prefab Name: " + ((header.PrefabPath)));
            savableObject.RestoreState(objSerializer, header, a_SaveType);
            return savableObject;
        }

        public static SavableGameObject[] GetSavableObjectsInScene()
        {
            // Unity's FindObjectsOfType searches the loaded scenes, not only the level chunk, and
            // by default it skips inactive objects.
            return UnityEngine.Object.FindObjectsOfType<SavableGameObject>();
        }

        private SavableGameObject[] GetSavableObjectsInLevelChunk()
        {
            List<SavableGameObject> objectsInLevelChunk = new List<SavableGameObject>(m_LevelManager.ObjectManager.GetNumberOfObjects());
            IEnumerable<DungeonObject> dungeonObjects = m_LevelManager.ObjectManager.GetObjects();
            foreach (DungeonObject dungeonObject in dungeonObjects)
            {
                // Each DungeonObject is taken as a SavableGameObject, and null results are
                // skipped.
                SavableGameObject savableObject = dungeonObject;
                if (savableObject != null)
                {
                    objectsInLevelChunk.Add(savableObject);
                }
            }
            return objectsInLevelChunk.ToArray();
        }

        private void ClearLevelObjectMemoryStreamsForSaveLoadFlags(DungeonLevelChunk a_LevelChunk, ESaveLoadFlags a_Flags)
        {
            // LevelOnly covers both persistent types, as in CanLoadOrSave, and SaveOnly covers the
            // single SaveOnly state.
            if ((a_Flags & ESaveLoadFlags.LevelOnly) != 0)
            {
                SavableGameObjectLevelState levelState = m_SaveGameState.FindLevelState(a_LevelChunk.LevelID, ESaveType.DungeonPersistent);
                if (levelState != null)
                {
                    levelState.DeleteAllMemoryStreams();
                }

                levelState = m_SaveGameState.FindLevelState(a_LevelChunk.LevelID, ESaveType.GlobalPersistent);
                if (levelState != null)
                {
                    levelState.DeleteAllMemoryStreams();
                }
            }
            if ((a_Flags & ESaveLoadFlags.SaveOnly) != 0)
            {
                SavableGameObjectLevelState levelState = m_SaveGameState.FindLevelState(a_LevelChunk.LevelID, ESaveType.SaveOnly);
                if (levelState != null)
                {
                    levelState.DeleteAllMemoryStreams();
                }
            }
        }

        /// <summary>
        /// Finds or creates at both levels, so the first save of a level, or of an object, makes
        /// its state and its stream.
        /// </summary>
        private MemoryStream GetMemoryStreamForObjectInLevel(String a_LevelID, SavableGameObject a_Object, ESaveType a_SaveType)
        {
            var levelState = m_SaveGameState.FindOrCreateLevelState(a_LevelID, a_SaveType);
            var memoryStream = levelState.FindMemoryStreamForSaveObjectID(a_Object.SaveObjectID);
            if (memoryStream == null)
            {
                memoryStream = levelState.CreateMemoryStreamForSaveObjectID(a_Object.SaveObjectID);
            }
            return memoryStream;
        }

        private SavableGameObject CreateSavableObjectFromHeader(DungeonLevelChunk a_LevelChunk, SavableObjectHeader a_Header)
        {
			GameObject prefab = Resources.Load<GameObject>(a_Header.PrefabPath);
			SavableGameObject savableObject = null;
			Assert.Check(prefab != null, "Could not find prefab at path " + a_Header.PrefabPath);

			// Placed at the origin with no rotation; RestoreState then applies the saved
			// transform.
			GameObject newGameObject = DungeonObjectHelper.Instantiate(prefab, Vector3.zero, Quaternion.identity, a_LevelChunk.LevelManager);
			savableObject = newGameObject.GetComponent<SavableGameObject>();

            if (savableObject != null)
            {
                // Copied into the new object's existing GUID instance, so later lookups by the
                // saved GUID find this object.
                savableObject.SaveObjectID.CopyFrom(a_Header.SavableObjectID);
            }
            else
            {
                Debug.LogError("Instantiated prefab from saveable object header without SaveableGameObject component. This should not be possible! PrefabName: " + (a_Header.PrefabPath));
            }
            return savableObject;
        }

        /// <summary>
        /// Compares each pair of chunk objects once and logs every matching pair without stopping.
        /// </summary>
        private void CheckForDuplicateSaveObjectIDs()
        {
            SavableGameObject[] savableGameObjects = GetSavableObjectsInLevelChunk();
            for (int i = 0; i < savableGameObjects.Length; i++)
            {
                for (int n = i + 1; n < savableGameObjects.Length; n++)
                {
                    if (savableGameObjects[i].SaveObjectID == savableGameObjects[n].SaveObjectID)
                    {
                        Debug.LogError("Object " + savableGameObjects[i].name + " and " + savableGameObjects[n].name + " SaveObjectID matches!");
                    }
                }
            }
        }
    }
}
