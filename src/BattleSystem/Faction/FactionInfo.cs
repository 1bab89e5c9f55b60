/*
 * Holds one faction's display data and its relation to other factions, built once from a
 * FactionData record. Relations come from the record's relation list, except that a faction always
 * counts as friendly to itself.
 */
using System.Collections.Generic;
using UnityEngine;
using DalreDex.Localization;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.Faction
{
    public class FactionInfo
    {
        private TextLabel m_FactionName;
        private EFactionID m_FactionID;
        private bool m_IsPlayerControlled;

        private Dictionary<EFactionID, EFactionRelation> m_RelationList = new Dictionary<EFactionID, EFactionRelation>();

        public FactionInfo(FactionData a_FactionData)
        {
            InitializeFromFactionData(a_FactionData);
        }

        #region Properties
        public TextLabel FactionName { get { return m_FactionName; } }
        public EFactionID FactionID { get { return m_FactionID; } }
        public bool IsPlayerControlled { get { return m_IsPlayerControlled; } }
        public Color FactionColor { get; private set; }
        #endregion

        private void InitializeFromFactionData(FactionData a_FactionData)
        {
            m_FactionID = a_FactionData.FactionID;
            m_FactionName = new TextLabel(a_FactionData.DisplayName);
            m_IsPlayerControlled = a_FactionData.IsPlayerControlled;
            FactionColor = a_FactionData.FactionColor;
            // Dictionary.Add throws if the relation list names the same faction twice.
            foreach (FactionData.FactionRelationEntry entry in a_FactionData.Relations)
            {
                m_RelationList.Add(entry.Faction, entry.Type);
            }
            
        }

        public EFactionRelation GetRelationTo (EFactionID a_FactionID)
        {
			// Self-relation is answered here, so the data does not need to list a faction's
			// relation to itself.
			if( a_FactionID == m_FactionID )
			{
				return EFactionRelation.Friendly;
			}

            EFactionRelation result;
            if (!m_RelationList.TryGetValue(a_FactionID, out result))
            {
                // A missing entry is reported through Core.Assert.Fail, and if execution carries
                // on, Invalid is returned instead of a relation.
                Core.Assert.Fail("Trying to get a faction relation but no relation is specified between factions " + FactionID + " and " + a_FactionID);
                result = EFactionRelation.Invalid;
            }
            return result;
        }
    }
}
