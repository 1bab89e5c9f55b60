namespace DalreDex.Localization
{
  /// <summary>
  /// Signal that the language has been changed by the LocalizationTextManager.
  /// </summary>
  public class LocalizationLanguageChangedMessage
  {
    /// <summary>
    /// Carries no data; receivers must query LocalizationTextManager for the current language and
    /// text.
    /// </summary>
    public LocalizationLanguageChangedMessage()
    {
    }
  }
}
