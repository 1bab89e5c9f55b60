/*
 * Pairs a key string with the text that LocalizedText puts in place of every occurrence of that
 * key.
 */
namespace DalreDex.Localization
{
  public class TextSubstitution
  {
    public TextSubstitution(string a_Key, string a_Substitution)
    {
      Key = a_Key;
      Substitution = a_Substitution;
    }

    public string Key
    {
      get;
      private set;
    }

    public string Substitution
    {
      get;
      private set;
    }
  }
}
