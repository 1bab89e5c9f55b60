/*
 * Static data for one AI action: its ID, action type, a list of considerations and a list of
 * target filters. Deserialize reads these from a StaticDataSerializer in that fixed order, and the
 * data must list them the same way. Each nested ConsiderationData and BattleTargetFilterData reads
 * its own fields from the same serializer as it goes. Each list is preceded by its element count.
 */
namespace DalreDex.StaticData
{
    using DalreDex.BattleSystem.AI.Action;

    [StaticDataPath("AIData/Actions//")]
    public class AIActionData : StaticDataStructure
    {
        public EAIActionID ActionID
        {
            get;
            private set;
        }
        public EActionType ActionType
        {
            get;
            private set;
        }
        public ConsiderationData[] Considerations
        {
            get;
            private set;
        }
        public BattleTargetFilterData[] TargetFilters
        {
            get;
            private set;
        }

        /// <summary>
        /// One weighted consideration inside an action: the consideration ID, its strength and an
        /// optional condition.
        /// </summary>
        public class ConsiderationData : StaticDataStructure
        {
            public EAIConsiderationID ConsiderationID
            {
                get;
                private set;
            }
            public float ConsiderationStrength
            {
                get;
                private set;
            }
            public DalreDex.BattleSystem.AI.Consideration.Condition.EConditionType Condition
            {
                get;
                private set;
            }

            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                // Each property is boxed so the type-driven Serialize overload can fill it by ref;
                // the boxed default is simply overwritten.
                object consideration = ConsiderationID;
                a_Serializer.Serialize(typeof(EAIConsiderationID), ref consideration);
                ConsiderationID = (EAIConsiderationID)consideration;

                object cStrength = ConsiderationStrength;
                a_Serializer.Serialize(typeof(float), ref cStrength);
                ConsiderationStrength = (float)cStrength;

                // The condition is optional: a false flag means nothing more is read and Condition
                // keeps its enum default.
                bool hasCondition = false;
                a_Serializer.Serialize(ref hasCondition);
                if (hasCondition)
                {
                    object obj = this.Condition;
                    a_Serializer.Serialize(typeof(DalreDex.BattleSystem.AI.Consideration.Condition.EConditionType), ref obj);
                    Condition = (DalreDex.BattleSystem.AI.Consideration.Condition.EConditionType)obj;
                }
            }
        }

        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            object actionID = ActionID;
            a_Serializer.Serialize(typeof(EAIActionID), ref actionID);
            ActionID = (EAIActionID)actionID;

            object actionType = ActionType;
            a_Serializer.Serialize(typeof(EActionType), ref actionType);
            ActionType = (EActionType)actionType;

            // Read as a count followed by that many entries; a count of 0 gives an empty array,
            // not null.
            int numConsiderations = 0;
            a_Serializer.Serialize(ref numConsiderations);
            Considerations = new ConsiderationData[numConsiderations];
            for (int i = 0; i < numConsiderations; i++)
            {
                ConsiderationData considerationData = new ConsiderationData();
                considerationData.Deserialize(a_Serializer);
                Considerations[i] = considerationData;
            }

            // Filters come right after the last consideration, so each consideration must read
            // exactly its own fields or the filter count is misread.
            int numTargetFilters = 0;
            a_Serializer.Serialize(ref numTargetFilters);
            TargetFilters = new BattleTargetFilterData[numTargetFilters];
            for (int i = 0; i < numTargetFilters; i++)
            {
                BattleTargetFilterData targetFilterData = new BattleTargetFilterData();
                targetFilterData.Deserialize(a_Serializer);
                TargetFilters[i] = targetFilterData;
            }
        }
    }
}
