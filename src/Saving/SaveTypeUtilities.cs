/*
 * Returns fixed save types: GlobalPersistent as the highest and SaveNone for all.
 */
namespace DalreDex.Saving
{
  public static class SaveTypeUtilities
  {
    public static ESaveType GetHighestSavableType()
    {
      return ESaveType.GlobalPersistent;
    }

    public static ESaveType GetAllSaveType()
    {
      return ESaveType.SaveNone;
    }
  }
}
