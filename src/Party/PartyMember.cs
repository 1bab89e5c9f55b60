using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Localization;
using DalreDex.Saving;
using DalreDex.StaticData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DalreDex.Party
{
  using SerializedPartyMember = PartyMemberData;

  public class PartyMember
  {
    private EPartyMemberID m_PartyMemberID;
    private TextLabel m_NameLabel;
    private EPartyMemberClassID m_CurrentClassID;
    private float m_ManaPercentageRestoredPerMoveUnit;

    // This class represents the component part of partymember that manages utility abilities.
    private PartyMemberUtilityAbilities m_AbilityComponent = new PartyMemberUtilityAbilities();

    private List<BattleAbilityEntry> m_BattleAbilityList = new List<BattleAbilityEntry>();

    private class BattleAbilityEntry
    {      
      public EBattleAbilityID AbilityID { get; set; }
    }    

    public PartyMember(SerializedPartyMember a_PartyMemberDefinition)
    {
      LoadFromStaticData(a_PartyMemberDefinition);
    }

    // Properties
    public EPartyMemberID PartyMemberID
    {
      get
      {
        return m_PartyMemberID;
      }
    }

    public TextLabel NameLabel
    {
      get
      {
        return m_NameLabel;
      }
    }

    public Statistics.UnitStatistics Stats { get; private set; }

    public PartyMemberUtilityAbilities UtilityAbilities
    {
      get
      {
        return m_AbilityComponent;
      }
    }

    public EBattleUnitType BattleUnitType { get; private set; }

    // Initialization and Save Data Methods

    /// <summary>
    /// Set up our party member based on our static data definition.
    /// </summary>
    /// <param name="a_AssetData"></param>
    private void LoadFromStaticData(SerializedPartyMember a_AssetData)
    {
      // Assign data from our static data source.
      m_PartyMemberID = a_AssetData.PartyMemberID;
      // The display name is used as literal text, so it is not looked up in the label database.
      m_NameLabel = new TextLabel(a_AssetData.DisplayName);

      m_CurrentClassID = a_AssetData.InitialClass;
      m_ManaPercentageRestoredPerMoveUnit = a_AssetData.ManaPercentageRestoredPerMoveUnit;

      // Initialize our statistics.
      Stats = new Statistics.UnitStatistics();
      Stats.InitializeFromStaticData(a_AssetData.Statistics);
      // Starting XP is the threshold for InitialLevel, so the member begins exactly at that level.
      Stats.SetCurrentXP(Stats.GetXPRequiredForLevel(a_AssetData.InitialLevel));
      // Subscribed after the initial XP is set, so RefreshAbilities below covers the starting
      // level.
      Stats.OnLevelChanged += Stats_OnLevelChanged;

      BattleUnitType = a_AssetData.BattleUnitType;

      // Refresh our abilities to match our current level.
      RefreshAbilities(Stats.CurrentLevel);
    }

    /// <summary>
    /// Rebuilds both ability lists from scratch for the class and level. An entry with UnlockLevel
    /// 3 is included at level 3 and above.
    /// </summary>
    private void RefreshAbilities(int a_CurrentLevel)
    {
      //============================================
      // Reset our utility abilities.
      m_AbilityComponent.ClearAbilities();

      // Load Abilities based on our current level
      var partyMemberClassData = StaticDataManager.GetData<PartyMemberClassData>(m_CurrentClassID.ToString());

      // Initialize our currently legal set of utility abilities.
      foreach (var abilityEntry in partyMemberClassData.UtilityAbilities)
      {
        if (abilityEntry.UnlockLevel <= a_CurrentLevel)
        {
          m_AbilityComponent.AddAvailableAbility(abilityEntry.AbilityID);
        }
      }

      //============================================
      // Reset our battle abilities.
      m_BattleAbilityList.Clear();

      foreach (var abilityEntry in partyMemberClassData.BattleAbilities)
      {
        if (abilityEntry.UnlockLevel <= a_CurrentLevel)
        {
          var newEntry = new BattleAbilityEntry();
          newEntry.AbilityID = abilityEntry.AbilityID;
          m_BattleAbilityList.Add(newEntry);
        }
      }
    }

    private void Stats_OnLevelChanged(int a_NewLevel)
    {
      RefreshAbilities(a_NewLevel);
    }

    /// <summary>
    /// Set our party member's properties based on our actual save file.
    /// </summary>
    /// <param name="a_SaveData"></param>
    public void LoadFromSaveData(PartyMemberSaveData a_SaveData)
    {
      // Only the stats are restored; class and abilities come from static data unless the stats
      // raise a level-change event.
      Assert.Check(m_PartyMemberID == a_SaveData.PartyMemberID, "Save data PartyMember ID mismatch!");

      var serializer = new SavableObjectSerializer(a_SaveData.SerializedData, Core.Serialization.ESerializerState.Read);
      Stats.Serialize(serializer);
    }

    /// <summary>
    /// Store our party member's properties into a save data structure so that it can be saved to disc when appropriate.
    /// </summary>
    /// <param name="a_SaveData"></param>
    public void SaveToSaveData(PartyMemberSaveData a_SaveData)
    {
      a_SaveData.PartyMemberID = m_PartyMemberID;

      // The stream is handed over whole; it is not rewound, so readers must start from the
      // beginning or use ToArray.
      var memoryStream = new MemoryStream();
      var serializer = new SavableObjectSerializer(memoryStream, Core.Serialization.ESerializerState.Write);
      Stats.Serialize(serializer);

      a_SaveData.SerializedData = memoryStream;
    }

    // Misc Methods
    public List<EBattleAbilityID> GetAvailableBattleAbilities()
    {
      var retList = new List<EBattleAbilityID>(m_BattleAbilityList.Count);

      foreach (var abilityEntry in m_BattleAbilityList)
      {
        retList.Add(abilityEntry.AbilityID);
      }

      return retList;
    }

    /// <summary>
    /// On player move, restore our mana.
    /// </summary>
    /// <param name="a_Distance"></param>
    public void OnPlayerMoved(float a_Distance)
    {
      // Restores mana in proportion to distance. With a rate of 0.01, max mana 50 and distance 2,
      // that restores 1.
      Stats.RestoreMana(m_ManaPercentageRestoredPerMoveUnit * Stats.GetMaxMana() * a_Distance);
    }
  }
}
