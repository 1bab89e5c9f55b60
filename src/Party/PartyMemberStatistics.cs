/*
 * A savable component that serializes nothing, so it adds no data to a save.
 */
using DalreDex.Saving;

namespace DalreDex.Party
{
  public class PartyMemberStatistics : SavableComponent
  {
    public PartyMemberStatistics()
    {
    }

    protected override void SerializeData(Saving.SavableObjectSerializer a_Serializer)
    {
    }
  }
}
