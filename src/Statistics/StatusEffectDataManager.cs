/*
 * Singleton that copies all status effect configuration from StaticDataManager into a list when
 * constructed and answers lookups by effect type. GetDataForEffect wraps the search with an
 * assertion that a match was found.
 */
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.Statistics
{
    public class StatusEffectDataManager : Singleton<StatusEffectDataManager>
    {
        #region Fields (1) 

        private List<StatusEffectData> m_ConfigDataList;

        #endregion Fields 

        #region Constructors (1) 

        public StatusEffectDataManager()
        {
            LoadAllData();
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (1) 

        public StatusEffectData GetDataForEffect(EStatusEffectType a_Effect)
        {
            StatusEffectData data = FindDataForEffect(a_Effect);
            Assert.Check(data != null, "Could not find configuration data for status effect type " + a_Effect);

            return data;
        }

        // Private Methods (3) 

        private StatusEffectData FindDataForEffect(EStatusEffectType a_Effect)
        {
            // List.Find returns the first entry with the type, or the default value when none
            // matches.
            return m_ConfigDataList.Find(obj => (obj.StatusEffectType == a_Effect));
        }

        private void LoadAllData()
        {
            // Copies into a new list, so later lookups do not go back to StaticDataManager.
            m_ConfigDataList = new List<StatusEffectData>(StaticDataManager.GetAllData<StatusEffectData>());
        }

        #endregion Methods 
    }
}
