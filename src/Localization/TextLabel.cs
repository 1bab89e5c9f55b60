using DalreDex.StaticData;

namespace DalreDex.Localization
{
  /// <summary>
  /// Every string that we wouldn't mind getting localized by Marketing or some other crazies should use this object.
  /// This way we can track all individual strings in Localization and not duplicate any of the strings, while keeping
  /// the entire system lightweight.
  /// </summary>
  public class TextLabel
  {    
    /// <summary>
    /// Label-backed constructor; the literal fields stay null and IsLiteral false.
    /// </summary>
    public TextLabel(ELabelID a_LabelID)
    {
      LabelID = a_LabelID;

      SubstitutionList = null;

      IsLiteral = false;
      LiteralValue = null;
    }

    public TextLabel(ELabelID a_LabelID, TextSubstitutionList a_SubstitutionList)
      : this(a_LabelID)
    {
      SubstitutionList = a_SubstitutionList;
    }

    public TextLabel(string a_LiteralText)
    {
      // Literal labels carry Label_Invalid, so LabelID must not be looked up when IsLiteral is
      // true.
      LabelID = ELabelID.Label_Invalid;
      SubstitutionList = null;
      
      IsLiteral = true;
      LiteralValue = a_LiteralText;
    }

    public ELabelID LabelID
    {
      get;
      private set;
    }

    public TextSubstitutionList SubstitutionList
    {
      get;
      private set;
    }

    public bool IsLiteral
    {
      get;
      private set;
    }

    public string LiteralValue
    {
      get;
      private set;
    }
  }
}
