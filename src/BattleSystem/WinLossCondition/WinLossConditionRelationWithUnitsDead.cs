/*
 * Win/loss condition that is met once no living unit stands in a chosen relation to a chosen
 * faction. Initialization reads the source faction and the relation from the data's attributes,
 * asserting that both are present, and resolves the faction through FactionManager at that moment.
 * Each Evaluate then asks the battle's unit manager for living units whose relation matches and
 * checks that none are left.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.WinLossCondition
{
    [WinLossCondition(EWinLossConditionType.RelationWithUnitsDead)]
    public class WinLossConditionRelationWithUnitsDead : WinLossConditionBase
    {
        private FactionInfo m_SourceFaction;
        private EFactionRelation m_Relation;

        public WinLossConditionRelationWithUnitsDead()
        {
        }

        protected override void OnInitialize(BattleWinLossConditionData a_Data)
        {
            base.OnInitialize(a_Data);

            Assert.Check(a_Data.Attributes.HasValue(EWinLossConditionAttribute.SourceFaction),
                "RelationWithUnitsDead must specify a SourceFaction attribute");
            EFactionID factionID = a_Data.Attributes.GetValue<EFactionID>(EWinLossConditionAttribute.SourceFaction);
            m_SourceFaction = FactionManager.GetInstance().GetFactionById(factionID);

            Assert.Check(a_Data.Attributes.HasValue(EWinLossConditionAttribute.FactionRelation),
                "RelationWithUnitsDead must specify a FactionRelation attribute");
            m_Relation = a_Data.Attributes.GetValue<EFactionRelation>(EWinLossConditionAttribute.FactionRelation);
        }

        public override bool Evaluate()
        {
            BattleUnitManager unitManager = MonoSingleton<BattleManager>.GetInstance().UnitManager;

            // The relation is taken from the source faction's point of view toward each unit's
            // faction. With relation Friendly, for example, the condition becomes true once every
            // unit the source faction regards as friendly is dead.
            var unitsWithReleation = unitManager.GetUnits
            (
                obj => obj.Statistics.IsAlive() &&
                       m_SourceFaction.GetRelationTo(obj.Faction.FactionID) == m_Relation
            );
            // The result is counted through ICollection, so GetUnits must return a collection type
            // rather than a deferred sequence.
            var collection = unitsWithReleation as System.Collections.Generic.ICollection<BattleUnit>;
            Assert.Check(collection != null, "Unable to cast unit list IEnumerable to ICollection.");
            return collection.Count == 0;
        }
    }
}
