using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.StaticData;
using System.Collections.Generic;

namespace DalreDex.Party
{
  /// <summary>
  /// This class wraps and manages a list of the utility abilities this particular party member has access to. As party
  /// members gain new levels, this class will expand.
  /// </summary>
  public class PartyMemberUtilityAbilities
  {
    /// <summary>
    /// Definition of a single entry in our ability list.
    /// </summary>
    private class AbilityEntry
    {
      public EUtilityAbilityID m_AbilityID;
    }

    // List of known abilities.
    private List<AbilityEntry> m_AbilityList = new List<AbilityEntry>();
    
    public PartyMemberUtilityAbilities()
    {
    }

    /// <summary>
    /// Add our ability to the list if it is not yet tracked in the available abilities for our party member.
    /// </summary>
    /// <param name="a_Ability"></param>
    public void AddAvailableAbility(EUtilityAbilityID a_Ability)
    {
      // Duplicates are only asserted; the entry is still added if the check does not stop
      // execution.
      var existingAbility = m_AbilityList.Find(obj => obj.m_AbilityID == a_Ability);
      Core.Assert.Check(
          existingAbility == null, 
          "Unable to add available ability with ID " + a_Ability + " Ability is already in the available list");

      var newEntry = new AbilityEntry();
      newEntry.m_AbilityID = a_Ability;

      m_AbilityList.Add(newEntry);
    }

    /// <summary>
    /// Get the total number of abilities this party member has access to.
    /// </summary>
    /// <returns></returns>
    public int GetAbilityCount()
    {
      return m_AbilityList.Count;
    }

    /// <summary>
    /// Get an ability by the index of the list. Valid index values are 0 to m_AbilityList.Count - 1.
    /// </summary>
    /// <param name="a_Index"></param>
    /// <returns></returns>
    public EUtilityAbilityID GetAbilityByIndex(int a_Index)
    {
      // Throws for an index outside 0..count-1.
      return m_AbilityList[a_Index].m_AbilityID;
    }

    /// <summary>
    /// This is used to refresh the list of abilities our character has available.
    /// </summary>
    public void ClearAbilities()
    {
      // Callers must clear before re-adding abilities, or they hit the duplicate assert.
      m_AbilityList.Clear();
    }
  }
}
