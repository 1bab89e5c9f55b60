using DalreDex.BattleSystem.TargetFilter;
using DalreDex.Core;
using DalreDex.StaticData;
using UnityEngine;
namespace DalreDex.BattleSystem.BattleAbility.EffectVisual
{
    //! Base class of any visual effect. 
    public abstract class EffectVisualBase
    {
        protected GameObject[] m_EffectPrefabs;

        //! Initialize this effect visual instance
        public void Initialize(BattleAbilityEffectData.VisualDefinition a_StaticData)
        {
            m_EffectPrefabs = new GameObject[a_StaticData.EffectPrefabs.Length];

            int i = 0;
            foreach (var effectPrefab in a_StaticData.EffectPrefabs)
            {
                // Resources.Load returns null for a path that does not exist; the null is stored
                // anyway after the assert.
                m_EffectPrefabs[i] = Resources.Load<GameObject>(effectPrefab);
                Assert.Check(m_EffectPrefabs[i] != null, "Effect prefab at path " + effectPrefab + " not found");

                i++;
            }

            // Prefabs are loaded before OnInitialize, so subclasses can use m_EffectPrefabs there.
            OnInitialize();
        }

        //! Virtual that implementations can use to initialize their own data
        protected virtual void OnInitialize() { }

        //! Apply the visual
        public void ApplyVisual(TargetList a_TargetList)
        {
            DoVisual(a_TargetList);
        }

        //! Virtual for any implementation that should apply the actual visual
        protected abstract void DoVisual(TargetList a_TargetList);
    }
}
