/*
 * One battle target filter: a filter type, a filter string and an optional invert flag, read in
 * that order.
 */
namespace DalreDex.StaticData
{
    using DalreDex.BattleSystem.TargetFilter;

    [StaticDataPath("BattleTargetFilterData//")]
    public class BattleTargetFilterData : StaticDataStructure
    {
        public ETargetFilterType FilterType
        {
            get;
            private set;
        }
        public string Filter
        {
            get;
            private set;
        }
        public bool Invert
        {
            get;
            private set;
        }

        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            // FilterType
            object filterType = FilterType;
            a_Serializer.Serialize(typeof(ETargetFilterType), ref filterType);
            FilterType = (ETargetFilterType)filterType;

            // Filter
            object filter = Filter;
            // Read as a plain string.
            a_Serializer.Serialize(typeof(string), ref filter);
            Filter = (string)filter;

            // Invert
            bool hasInverse = false;
            a_Serializer.Serialize(ref hasInverse);
            // The first bool only says whether an invert value follows. When it is false, Invert
            // keeps its default of false. When it is true, the next bool is the actual setting,
            // which may itself be false.
            if(hasInverse)
            {
                object invert = Invert;
                a_Serializer.Serialize(typeof(bool), ref invert);
                Invert = (bool)invert;
            }
        }
    }
}
