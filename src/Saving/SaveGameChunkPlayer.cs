/*
 * Holds the player's current level ID and two quickbar slots, and moves them through a
 * SavableObjectSerializer in both directions. LoadFrom and SaveTo run the same sequence: the level
 * ID, then each slot in index order. Because both use the same sequence, a file written by one can
 * be read by the other. Each slot goes through SerializeQuickbarData, which writes a presence flag
 * and, only when it is true, the slot's party member and utility ability enums. GetQuickbarData
 * and SetQuickbarData give callers indexed access to the slots between loads and saves.
 */
namespace DalreDex.Saving
{
    using System;
    using DalreDex.Core;
    using DalreDex.Core.Serialization;
    using DalreDex.StaticData;

    public class SaveGameChunkPlayer : SaveGameChunk
    {
        /// <summary>
        /// Slot count written and read per chunk; changing it shifts every byte that follows in the
        /// save stream.
        /// </summary>
        private const int NUM_QUICKBAR_DATA = 2;

        private string m_CurrentLevelID = String.Empty;

        /// <summary>
        /// Slots start null, so a chunk that was never filled saves each slot as a lone false flag.
        /// </summary>
        private QuickbarData[] m_QuickbarData = new QuickbarData[NUM_QUICKBAR_DATA];

        public string CurrentLevelID
        {
            get { return m_CurrentLevelID; }
            set { m_CurrentLevelID = value; }
        }
        
        /// <summary>
        /// Must mirror SaveTo step for step; a reordered or skipped field misaligns the player,
        /// party and dungeon chunks read after it.
        /// </summary>
        public override void LoadFrom(SavableObjectSerializer a_Serializer)
        {
            a_Serializer.Serialize(ref m_CurrentLevelID);

            for (int i = 0; i < NUM_QUICKBAR_DATA; i++)
            {
                SerializeQuickbarData(a_Serializer, ref m_QuickbarData[i]);
            }
        }

        public override void SaveTo(SavableObjectSerializer a_Serializer)
        {
            a_Serializer.Serialize(ref m_CurrentLevelID);

            for (int i = 0; i < NUM_QUICKBAR_DATA; i++)
            {
                SerializeQuickbarData(a_Serializer, ref m_QuickbarData[i]);
            }
        }

        public QuickbarData GetQuickbarData(int a_QuickbarID)
        {
            // Guards indexes at or past the slot count, e.g. ID 2 with two slots asserts.
            Assert.Check(a_QuickbarID < m_QuickbarData.Length, "Unable to get quickbar data for id " + a_QuickbarID + "ID is out of bound");
            return m_QuickbarData[a_QuickbarID];
        }

        public void SetQuickbarData(int a_QuickbarID, QuickbarData a_Data)
        {
            Assert.Check(a_QuickbarID < m_QuickbarData.Length, "Unable to set quickbar data for id " + a_QuickbarID + "ID is out of bound");
            m_QuickbarData[a_QuickbarID] = a_Data;
        }

        /// <summary>
        /// Shared by reading and writing; the ref parameter lets the read path replace the slot
        /// with a new instance or null.
        /// </summary>
        private void SerializeQuickbarData(SavableObjectSerializer a_Serializer, ref QuickbarData a_QuickbarData)
        {
            // On write this reports whether the slot is set; on read the stream overwrites it.
            bool hasData = a_QuickbarData != null;

            a_Serializer.Serialize(ref hasData);

            // While reading, an instance is created only once the flag says the slot holds data, so
            // a slot saved as empty comes back as null.
            if (a_Serializer.SerializationState == ESerializerState.Read)
            {
                a_QuickbarData = hasData ? new QuickbarData() : null;
            }
            if (hasData)
            {
                // SerializeEnum works on object, so the field is boxed, passed by ref and unboxed
                // back; on write the value comes back unchanged.
                object obj = a_QuickbarData.m_PartyMemberID;
                a_Serializer.SerializeEnum(typeof(EPartyMemberID), ref obj);
                a_QuickbarData.m_PartyMemberID = (EPartyMemberID)obj;

                obj = a_QuickbarData.m_UtilityAbilityID;
                a_Serializer.SerializeEnum(typeof(EUtilityAbilityID), ref obj);
                a_QuickbarData.m_UtilityAbilityID = (EUtilityAbilityID)obj;

            }
        }

        /// <summary>
        /// Pairs a party member with a utility ability; the parameterless constructor is the one
        /// the read path uses.
        /// </summary>
        public class QuickbarData
        {
            public QuickbarData()
            {
               
            }

            public QuickbarData(EPartyMemberID a_PartyMemberID, EUtilityAbilityID a_AbilityID)
            {
                m_PartyMemberID = a_PartyMemberID;
                m_UtilityAbilityID = a_AbilityID;
            }

            public EPartyMemberID m_PartyMemberID;
            public EUtilityAbilityID m_UtilityAbilityID;
        }
    }
}
