/*
 * Spawns the effect prefabs loaded by EffectVisualBase.Initialize at each target tile's world
 * position with identity rotation, whether or not a unit stands on that tile.
 */
using DalreDex.StaticData;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.BattleAbility.Effect;

namespace DalreDex.BattleSystem.BattleAbility.EffectVisual
{
    [EffectVisualType(EEffectVisualType.AllAreaTiles)]
    //! Effect visual for all area tiles
    public class EffectVisualAllAreaTiles : EffectVisualBase
    {
        //! Constructor
        public EffectVisualAllAreaTiles()
        {
        }

        //! Create the visual
        protected override void DoVisual(TargetList a_TargetList)
        {
            var grid = Core.MonoSingleton<BattleManager>.GetInstance().Grid;

            foreach (TargetEntry entry in a_TargetList)
            {
                // Every prefab is spawned on every tile, so 7 tiles and 2 prefabs give 14
                // instances.
                foreach(var effectPrefab in m_EffectPrefabs)
                {
                    UnityEngine.Object.Instantiate(effectPrefab, grid.GetWorldPositionForGridPosition(entry.TargetGridCoordinate), UnityEngine.Quaternion.identity);
                }
            }
        }
    }
}
