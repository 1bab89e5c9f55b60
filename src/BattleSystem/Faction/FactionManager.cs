/*
 * Builds one FactionInfo for every FactionData record when the singleton is constructed and serves
 * lookups by faction ID. The set of factions is fixed after construction.
 */
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.Faction
{
    public class FactionManager : Singleton<FactionManager>
    {
        private Dictionary<EFactionID, FactionInfo> m_FactionInfoArray = new Dictionary<EFactionID, FactionInfo>();

        public FactionManager()
        {
            FactionData[] staticDataArray = StaticDataManager.GetAllData<FactionData>();
            foreach (FactionData staticData in staticDataArray)
            {
                FactionInfo info = new FactionInfo(staticData);
                // A second record with the same FactionID makes Add throw, which stops
                // construction.
                m_FactionInfoArray.Add(staticData.FactionID, info);
            }
        }

        public FactionInfo GetFactionById(EFactionID a_FactionID)
        {
            FactionInfo result;
            // On a miss, TryGetValue leaves result null, so a failed check is followed by a null
            // return.
            m_FactionInfoArray.TryGetValue(a_FactionID, out result);

            Assert.Check(result != null, "Could not find faction info for factionID " + a_FactionID);
            return result;
        }
    }
}
