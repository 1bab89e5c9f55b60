/*
 * Static data for one AI consideration: its ID, its type and optional curve parameters, read in
 * that order. A bool flag comes before the curve block; when the flag is false, CurveData stays
 * null.
 */
namespace DalreDex.StaticData
{
    using DalreDex.BattleSystem.AI.Consideration;

    [StaticDataPath("AIData/Considerations//")]
    public class AIConsiderationData : StaticDataStructure
    {
        public EAIConsiderationID ConsiderationID
        {
            get;
            private set;
        }
        
        public EConsiderationType ConsiderationType
        {
            get;
            private set;
        }
        public AIConsiderationCurveData CurveData
        {
            get;
            private set;
        }

        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            object id = ConsiderationID;
            a_Serializer.Serialize(typeof(EAIConsiderationID), ref id);
            ConsiderationID = (EAIConsiderationID)id;

            object type = ConsiderationType;
            a_Serializer.Serialize(typeof(EConsiderationType), ref type);
            ConsiderationType = (EConsiderationType)type;

            bool hasData = false;
            a_Serializer.Serialize(ref hasData);
            // The curve block is read by AIConsiderationCurveData from the same stream, so it must
            // consume exactly its own entries.
            if (hasData)
            {
                AIConsiderationCurveData curveData = new AIConsiderationCurveData();
                curveData.Deserialize(a_Serializer);
                CurveData = curveData;
            }
        }
    }
}
