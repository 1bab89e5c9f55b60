/*
 * Keeps the list of party members, built from save data or, when the save has none, from the
 * default member IDs in the dungeon configuration. Each member is created from its static data
 * first, and its saved state is applied after that. Movement is passed on to every member so each
 * can restore mana.
 */
using DalreDex.Core;
using DalreDex.Saving;
using DalreDex.StaticData;
using System.Collections.Generic;
using System.Linq;

namespace DalreDex.Party
{
  /// <summary>
  /// This class is responsible for all the properties and data stored with members of your Adventurers' Guild.
  /// It will be responsible for maintaining statistics and leveling information of each member, as well as what
  /// skills they have available in certain situations.
  /// </summary>
  public class PartyManager
  {
    private List<PartyMember> m_PartyMemberList = new List<PartyMember>();

    public PartyManager()
    {
    }

    public void CreateFromSaveChunk(SaveGameChunkParty a_PartyChunk)
    {
      // Members are appended to the current list, which is not cleared first.
      foreach (var memberData in a_PartyChunk.GetPartyMemberData())
      {
        CreatePartyMember(memberData);
      }

      // Defaults are used only when the chunk gives no members at all.
      if (m_PartyMemberList.Count == 0)
      {
        CreateDefaultPartyMembers();
      }
    }

    private void CreateDefaultPartyMembers()
    {
      var configData = StaticDataManager.GetData<DungeonConfigurationData>("Config");
      foreach (var memberID in configData.DefaultPartyMembers)
      {
        CreatePartyMember(memberID);
      }
    }

    public void StoreInSaveChunk(SaveGameChunkParty a_PartyChunk)
    {
      // The chunk receives a new array copied from the list, so later changes to the list do not
      // alter it.
      a_PartyChunk.SetPartyMemberData(m_PartyMemberList.ToArray());
    }

    private PartyMember CreatePartyMember(EPartyMemberID a_PartyMember)
    {
      // The static data key is the enum value's name.
      var staticData = StaticDataManager.GetData<PartyMemberData>(a_PartyMember.ToString());
      var newParyMember = new PartyMember(staticData);

      m_PartyMemberList.Add(newParyMember);

      return newParyMember;
    }

    private PartyMember CreatePartyMember(PartyMemberSaveData a_SaveData)
    {
      // Static data is loaded before the saved state, so the saved stats replace the initial ones.
      // PartyMember asserts that the two IDs match.
      var newPartyMember = CreatePartyMember(a_SaveData.PartyMemberID);
      newPartyMember.LoadFromSaveData(a_SaveData);
      return newPartyMember;
    }
    
    public IEnumerable<PartyMember> GetPartyMembers()
    {      
      return m_PartyMemberList;
    }

    public int GetPartyMemberCount()
    {
      return m_PartyMemberList.Count;
    }

    public PartyMember GetPartyMemberByIndex(int a_Index)
    {
      // An index outside 0 to count minus 1 throws ArgumentOutOfRangeException.
      return m_PartyMemberList[a_Index];
    }

    public PartyMember GetPartyMemberByID(EPartyMemberID a_PartyMemberID)
    {
      var partyMember = FindPartyMember(a_PartyMemberID);
      Assert.Check(partyMember != null, "Could not find party member with ID " + a_PartyMemberID);
      return partyMember;
    }

    /// <summary>
    /// Returns the first member with this ID, or null if there is none. GetPartyMemberByID also
    /// asserts that one was found.
    /// </summary>
    public PartyMember FindPartyMember(EPartyMemberID a_PartyMemberID)
    {
      return m_PartyMemberList.Find(obj => obj.PartyMemberID == a_PartyMemberID);
    }        

    public void OnPlayerMoved(float a_Distance)
    {
      foreach (var partyMember in m_PartyMemberList)
      {
        partyMember.OnPlayerMoved(a_Distance);
      }
    }
  }
}
