/*
 * Gives a battle unit its faction. SetFaction stores the faction id and caches the matching
 * FactionInfo from the FactionManager singleton. Relation queries are answered from that cached
 * info.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.Unit
{
    public class BattleUnitFaction : BattleUnitComponentBase
    {
        private EFactionID m_FactionID;

        public BattleUnitFaction()
        {
        }
        //-----------------------------------------------------------------------------

        public EFactionID FactionID
        {
            get { return m_FactionID; }
        }

        //-----------------------------------------------------------------------------

        public FactionInfo FactionInfo
        {
            get;
            private set;
        }

        //-----------------------------------------------------------------------------

        public EFactionRelation GetRelationTo(EFactionID a_Faction)
        {
            // FactionInfo stays null until SetFaction runs, so calling this earlier dereferences
            // null.
            return FactionInfo.GetRelationTo(a_Faction);
        }

        //-----------------------------------------------------------------------------

        public void SetFaction(EFactionID a_Faction)
        {
            m_FactionID = a_Faction;
            // The id and the info are set together, so FactionID and FactionInfo always describe
            // the same faction after this call.
            FactionInfo = Singleton<FactionManager>.GetInstance().GetFactionById(a_Faction);
        }
    }
}
