using DalreDex.Core.Serialization;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.Localization
{
  /// <summary>
  /// Holds the localized label text for a single language, loaded from static data.
  /// </summary>
  public class LabelDatabase
  {    
    private LocalizationData m_LabelDatabase;

    public LabelDatabase()
    {    
    }

    public void LoadFromStaticData(ELocalizationLanguageID a_LanguageID)
    {
      // The static data key is the enum name, so each language needs a data entry named exactly
      // like its enum value.
      m_LabelDatabase = StaticDataManager.GetData<LocalizationData>(a_LanguageID.ToString());
    }

    public string GetLocalizedTextForLabel(TextLabel a_LabelID)
    {      
      // Fails if LoadFromStaticData has not been called first, since the backing data is only set
      // there.
      return m_LabelDatabase.GetValue<string>(a_LabelID.LabelID);
    }
  }
}
