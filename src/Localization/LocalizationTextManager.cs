using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.StaticData;
using DalreDex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DalreDex.Localization
{
  /// <summary>
  /// This class is responsible for providing all front-end programmers with a mechanism to access localized version of
  /// text.
  /// </summary>
  [AddComponentMenu("UI/Localization Text Manager")]
  public class LocalizationTextManager : MonoSingleton<LocalizationTextManager>
  {
    private ELocalizationLanguageID m_CurrentLanguageID;
    private LabelDatabase m_CurrentLanguageDatabase;
    private bool m_EnableDebugLabels;

    // Provide mechanism for other systems to signal off localization events.
    private MultiMessageSignaller m_LocalizationMessageSignaller = new MultiMessageSignaller();

    // Label databases loaded from static data, keyed by language.
    private Dictionary<ELocalizationLanguageID, LabelDatabase> m_LabelDatabases = new Dictionary<ELocalizationLanguageID, LabelDatabase>();

    public LocalizationTextManager()
    {      
    }

    public MultiMessageSignaller LocalizationMessageSignaller
    {
      get
      {
        return m_LocalizationMessageSignaller;
      }
    }

    // Load the label databases from static data and set the start language to use.
    void Awake()
    {
      // Must run before SetLanguage, which indexes into the loaded dictionary.
      LoadLabelDatabases();
      SetLanguage(ELocalizationLanguageID.EN_US);
    }

    /// <summary>
    /// Set the language we want to have all localized text represented in. 
    /// </summary>
    /// <param name="a_LanguageID"></param>
    public void SetLanguage(ELocalizationLanguageID a_LanguageID)
    {
      m_CurrentLanguageID = a_LanguageID;
      // Throws for a language that was never loaded; Awake loads every enum value, so any defined
      // value is present after Awake.
      m_CurrentLanguageDatabase = m_LabelDatabases[a_LanguageID];

      // Notify anyone who wants to redraw their text due to the langauge changed.
      m_LocalizationMessageSignaller.Signal(new LocalizationLanguageChangedMessage());
    }

    /// <summary>
    /// Get a label provided by a simple string ID.
    /// </summary>
    /// <param name="a_TextLabel"></param>
    /// <returns></returns>
    public string GetLocalizedText(ELabelID a_TextLabel)
    {
      return GetLocalizedText(new TextLabel(a_TextLabel));
    }

    /// <summary>
    /// Gets the text for the given TextLabel in the current language.
    /// </summary>
    /// <param name="a_Label"></param>
    /// <returns></returns>
    public string GetLocalizedText(TextLabel a_Label)
    {
      string retVal;

      // Debug labels bypass the database entirely, so they work even if a language failed to load.
      if (m_EnableDebugLabels)
      {
        retVal = GetDebugLocalizedLabel(a_Label);        
      }
      else
      {
        Assert.Check(m_CurrentLanguageDatabase != null, "Language database for " + m_CurrentLanguageID + " is not loaded correctly");

        if (!a_Label.IsLiteral)
        {
          retVal = m_CurrentLanguageDatabase.GetLocalizedTextForLabel(a_Label);
        }
        else
        {
          // Return the literal text if we don't want a labelled string.
          retVal = a_Label.LiteralValue;
        }
      }

      return retVal;
    }

    private string GetDebugLocalizedLabel(TextLabel a_Label)
    {
      // Literals are shown with a "!!" prefix so hard-coded text stands out from labelled text
      // while debugging.
      return (a_Label.IsLiteral) ? "!!" + a_Label.LiteralValue : a_Label.LabelID.ToString();
    }
    
    // Iterate through the languageIDs specified in the Enum, and then for each language id, load the appropriate label database.
    private void LoadLabelDatabases()
    {
      foreach (string languageIDString in System.Enum.GetNames(typeof (ELocalizationLanguageID)))
      {
        LoadLabelDatabase(StringParser.ParseEnum<ELocalizationLanguageID>(languageIDString));
      }      
    }

    // Load a specific language database.
    private void LoadLabelDatabase(ELocalizationLanguageID a_LocalizationId)
    {      
      var newDatabase = new LabelDatabase();
      newDatabase.LoadFromStaticData(a_LocalizationId);

      // Add throws on a duplicate key, so calling LoadLabelDatabases twice would fail.
      m_LabelDatabases.Add(a_LocalizationId, newDatabase);
    }

    /// <summary>
    /// For debugging: F12 cycles through the languages and toggles debug labels.
    /// </summary>
    void Update()
    {
      if (Input.GetKeyDown(KeyCode.F12))
      {
        // Assumes the enum values run 0..Count-1 with no gaps, otherwise the cast can yield an
        // unloaded language.
        var curIndex = ((int)m_CurrentLanguageID) + 1;
        if (curIndex >= m_LabelDatabases.Count)
        {          
          // Past the last language, the cycle toggles debug labels: turning them on keeps the last
          // language, turning them off wraps back to language 0. With three languages F12 steps
          // 0,1,2,2(debug),0.
          m_EnableDebugLabels = !m_EnableDebugLabels;
          if (m_EnableDebugLabels)
          {
            curIndex = (int)m_CurrentLanguageID;
          }
          else
          {            
            curIndex = 0;
          }
        }

        SetLanguage((ELocalizationLanguageID)curIndex);
      }
    }    
  }
}
