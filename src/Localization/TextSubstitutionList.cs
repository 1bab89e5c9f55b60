using System.Collections.Generic;

namespace DalreDex.Localization
{
  /// <summary>
  /// A list of TextSubstitutions that can be used to split localized strings up and send them in.
  /// </summary>
  public class TextSubstitutionList
  {
    /// <summary>
    /// Keeps insertion order, which sets the order substitutions are applied in.
    /// </summary>
    private List<TextSubstitution> m_SubstitionList;

    /// <summary>
    /// Capacity only presizes the list and does not cap it.
    /// </summary>
    public TextSubstitutionList(int a_Capacity)
    {
      m_SubstitionList = new List<TextSubstitution>(a_Capacity);
    }

    public TextSubstitutionList(TextSubstitution a_Substitution)
      : this(1)
    {
      m_SubstitionList.Add(a_Substitution);
    }

    public void AddSubstitution(TextSubstitution a_Substitution)
    {
      m_SubstitionList.Add(a_Substitution);
    }

    public IEnumerable<TextSubstitution> GetSubtitutions()
    {
      // Returns the live list rather than a copy, so adding during enumeration would fail.
      return m_SubstitionList;
    }

    public int GetSubstitutionCount()
    {
      return m_SubstitionList.Count;
    }
  }
}
