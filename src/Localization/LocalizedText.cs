using DalreDex.Core;
using System;
using System.Linq;

namespace DalreDex.Localization
{
  /// <summary>
  /// The replacement for definitive strings. Will cache the localized result of the label and provide it 
  /// </summary>
  public class LocalizedText
  {
    private TextLabel m_Label;
    /// <summary>
    /// Filled once at construction; a later language change does not refresh it.
    /// </summary>
    private string m_CachedLocalizedString;        

    public LocalizedText(TextLabel a_Label)
    {
      m_Label = a_Label;

      // Set initial cached text from a label.
      UpdateCachedLocalizedString();
    }

    public LocalizedText(string a_Text)
    {
      // No label is kept for literal text, so nothing here depends on the localization manager.
      m_Label = null;
      m_CachedLocalizedString = a_Text;      
    }

    /// <summary>
    /// Get the localized result of this label.
    /// </summary>
    public string Text
    {
      get
      {
        return m_CachedLocalizedString;
      }
    }

    private void UpdateCachedLocalizedString()
    {
      m_CachedLocalizedString = LocalizationTextManager.GetInstance().GetLocalizedText(m_Label);

      // Apply any substitutions if needed.
      if (m_Label.SubstitutionList != null)
      {
        m_CachedLocalizedString = ApplySubstitutionList(m_CachedLocalizedString, m_Label.SubstitutionList);
      }
    }

    private string ApplySubstitutionList(string a_Original, TextSubstitutionList a_SubtitutionList)
    {
      string outputText = a_Original;

      foreach (var textSubtitution in a_SubtitutionList.GetSubtitutions())
      {
        // Substitutions apply in list order, so a later key can match text that an earlier
        // replacement inserted.
        outputText = outputText.Replace(textSubtitution.Key, textSubtitution.Substitution);
      }

      return outputText;
    }
  }
}
