/*
 * Holds one member's save record: its ID and a byte blob of its serialized state. Both are read or
 * written by one Serialize method that keeps the same field order in both directions.
 */
using DalreDex.Core.Serialization;
using DalreDex.StaticData;
using System.IO;
using System.Linq;

namespace DalreDex.Party
{
  public class PartyMemberSaveData
  {
    public EPartyMemberID PartyMemberID { get; set; }
    public MemoryStream SerializedData { get; set; }

    public void Serialize(Saving.SavableObjectSerializer a_Serializer)
    {
      object tempPMID = PartyMemberID;
      a_Serializer.SerializeEnum(typeof (EPartyMemberID), ref tempPMID);
      PartyMemberID = (EPartyMemberID) tempPMID;

      // On read, the blob is wrapped in a new stream. On write, ToArray copies the whole stream
      // whatever its position.
      if (a_Serializer.SerializationState == ESerializerState.Read)
      {
        byte[] data = null;
        a_Serializer.Serialize(ref data);
        SerializedData = new MemoryStream(data);
      }
      else
      {        
        byte[] data = SerializedData.ToArray();
        a_Serializer.Serialize(ref data);
      }      
    }
  }
}
