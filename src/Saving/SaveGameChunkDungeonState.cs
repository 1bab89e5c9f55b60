/*
 * Keeps every level state of the dungeon, grouped by save type. DungeonPersistent and
 * GlobalPersistent each have a list with one state per level, but there is a single SaveOnly state
 * that belongs to one level at a time. Lookups pick the list by save type and match levels by ID.
 * SaveTo and LoadFrom handle the two lists, each preceded by its count, and then the SaveOnly
 * state.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;
using System.Collections.Generic;

namespace DalreDex.Saving
{
    public class SaveGameChunkDungeonState : SaveGameChunk
    {
        /// <summary>
        /// Number of list-backed save types, matching the two indices that
        /// GetListArrayIndexForSaveType returns.
        /// </summary>
        private const int SAVE_TYPE_MAX_LIST = 2;

        private List<SavableGameObjectLevelState>[] m_LevelState = new List<SavableGameObjectLevelState>[SAVE_TYPE_MAX_LIST];
        private SavableGameObjectLevelState m_SaveOnlyState = new SavableGameObjectLevelState();

        public SaveGameChunkDungeonState()
        {
            for (int i = 0; i < SAVE_TYPE_MAX_LIST; i++)
            {
                m_LevelState[i] = new List<SavableGameObjectLevelState>();
            }
        }

        public SavableGameObjectLevelState FindLevelState(string a_LevelID, ESaveType a_SaveType)
        {
            Assert.Check(a_SaveType == ESaveType.SaveOnly || a_SaveType == ESaveType.DungeonPersistent || a_SaveType == ESaveType.GlobalPersistent, "Trying to find level state for invalid save type " + a_SaveType);

            SavableGameObjectLevelState levelState = null;
            // For SaveOnly, a state stored for a different level counts as not found.
            if (a_SaveType != ESaveType.SaveOnly)
            {
                levelState = m_LevelState[GetListArrayIndexForSaveType(a_SaveType)].Find(obj => obj.LevelID == a_LevelID);
            }
            else
            {
                if (m_SaveOnlyState != null && m_SaveOnlyState.LevelID == a_LevelID)
                {
                    levelState = m_SaveOnlyState;
                }
            }

            return levelState;
        }

        public SavableGameObjectLevelState FindOrCreateLevelState(string a_LevelID, ESaveType a_SaveType)
        {
            SavableGameObjectLevelState levelState = FindLevelState(a_LevelID, a_SaveType);
            if (levelState == null)
            {
                levelState = CreateLevelState(a_LevelID, a_SaveType);
            }
            return levelState;
        }

        public SavableGameObjectLevelState GetLevelState(string a_LevelID, ESaveType a_SaveType)
        {
            var levelState = FindLevelState(a_LevelID, a_SaveType);
            Assert.Check(levelState != null, "Could not get level state for " + a_LevelID + " " + a_SaveType);
            return levelState;
        }

        /// <summary>
        /// Asserts that the state does not exist yet. For SaveOnly, the new state replaces whatever
        /// was held: creating it for level B while level A's state is stored discards A's.
        /// </summary>
        public SavableGameObjectLevelState CreateLevelState(string a_LevelID, ESaveType a_SaveType)
        {
            SavableGameObjectLevelState levelState = null;
            if (a_SaveType != ESaveType.SaveOnly)
            {
                Assert.Check(
                    m_LevelState[GetListArrayIndexForSaveType(a_SaveType)].Find(obj => obj.LevelID == a_LevelID) == null, 
                    "Could not create level state for level " + a_LevelID + " " + a_SaveType + " State already exists");
                levelState = new SavableGameObjectLevelState(a_LevelID);
                m_LevelState[GetListArrayIndexForSaveType(a_SaveType)].Add(levelState);
            }
            else
            {
                Assert.Check(
                    m_SaveOnlyState == null || m_SaveOnlyState.LevelID != a_LevelID, 
                    "Could not create level state for level " + a_LevelID + " " + a_SaveType + " SaveOnly state already exists");
                levelState = new SavableGameObjectLevelState(a_LevelID);
                m_SaveOnlyState = levelState;
            }
            return levelState;
        }

        public override void SaveTo(SavableObjectSerializer a_Serializer)
        {
            for (int i = 0; i < SAVE_TYPE_MAX_LIST; i++)
            {
                // The count is written before the states so that LoadFrom knows how many to read.
                int numEntries = m_LevelState[i].Count;
                a_Serializer.Serialize(ref numEntries);

                for (int n = 0; n < numEntries; n++)
                {
                    var entry = m_LevelState[i][n];
                    a_Serializer.Serialize(ref entry);
                }
            }
            a_Serializer.Serialize(ref m_SaveOnlyState);
        }

        public override void LoadFrom(SavableObjectSerializer a_Serializer)
        {
            for (int i = 0; i < SAVE_TYPE_MAX_LIST; i++)
            {
                List<SavableGameObjectLevelState> stateList = m_LevelState[i];
                // The starting value is replaced by the count read from the stream, and the new
                // states are appended to the existing list.
                int numEntries = stateList.Count;
                a_Serializer.Serialize(ref numEntries);

                for (int n = 0; n < numEntries; n++)
                {
                    SavableGameObjectLevelState levelState = new SavableGameObjectLevelState();
                    a_Serializer.Serialize(ref levelState);
                    stateList.Add(levelState);
                }
            }
            a_Serializer.Serialize(ref m_SaveOnlyState);
        }

        /// <summary>
        /// DungeonPersistent maps to 0 and GlobalPersistent to 1. Any other type trips Assert.Fail
        /// and returns -1.
        /// </summary>
        private int GetListArrayIndexForSaveType(ESaveType a_SaveType)
        {
            int arrayIndex = -1;
            switch (a_SaveType)
            {
                case ESaveType.DungeonPersistent:
                    arrayIndex = 0;
                    break;
                case ESaveType.GlobalPersistent:
                    arrayIndex = 1;
                    break;
                default:
                    Assert.Fail("Invalid SaveType for list array index " + a_SaveType);
                    break;
            }
            return arrayIndex;
        }
    }
}
