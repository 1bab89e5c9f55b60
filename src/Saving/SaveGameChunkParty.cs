/*
 * Holds the save data of each party member and writes and reads it as a count followed by each
 * member's data in order. SetPartyMemberData rebuilds the array from the live members. LoadFrom
 * replaces the array with as many entries as the stream's count says.
 */
using System.Collections.Generic;
using DalreDex.Core.Serialization;
using DalreDex.Party;

namespace DalreDex.Saving
{
    public class SaveGameChunkParty : SaveGameChunk
    {
        private PartyMemberSaveData[] m_PartyMemberData = new PartyMemberSaveData[0];

        public IEnumerable<PartyMemberSaveData> GetPartyMemberData() { return m_PartyMemberData; }

        public void SetPartyMemberData(PartyMember[] a_PartyMembers)
        {
            // Each member fills its own fresh save data object, and the array keeps the members'
            // order.
            m_PartyMemberData = new PartyMemberSaveData[a_PartyMembers.Length];
            int i = 0;
            foreach (PartyMember member in a_PartyMembers)
            {
                m_PartyMemberData[i] = new PartyMemberSaveData();
                member.SaveToSaveData(m_PartyMemberData[i]);
                ++i;
            }
        }

        public override void LoadFrom(SavableObjectSerializer a_Serializer)
        {
            // The initial value only fills the ref; on read, the count stored in the stream
            // replaces it and sizes the new array.
            int numPartyMembers = m_PartyMemberData.Length;
            a_Serializer.Serialize(ref numPartyMembers);

            m_PartyMemberData = new PartyMemberSaveData[numPartyMembers];
            for (int i = 0; i < numPartyMembers; ++i)
            {
                PartyMemberSaveData memberData = new PartyMemberSaveData();
                m_PartyMemberData[i] = memberData;
                memberData.Serialize(a_Serializer);
            }
        }

        public override void SaveTo(SavableObjectSerializer a_Serializer)
        {
            int numPartyMembers = m_PartyMemberData.Length;
            a_Serializer.Serialize(ref numPartyMembers);

            for (int i = 0; i < numPartyMembers; ++i)
            {
                PartyMemberSaveData memberData = m_PartyMemberData[i];
                memberData.Serialize(a_Serializer);
            }
        }
    }
}
