using DalreDex.BattleSystem.Grid;
using DalreDex.StaticData;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    /// <summary>
    /// The attribute registers this class with EffectFactory under the destroy-projectile type.
    /// </summary>
    [EffectType(EEffectType.DestroyProjectile)]
    //! Destroys projectiles of a specific elemental group on the target tiles
    public class EffectInflictDestroyProjectile : EffectBase
    {
        EBattleAbilityElementalGroup m_ElementalGroup;
        
        //! Constructor
        public EffectInflictDestroyProjectile()
        {

        }

        //! Initialize from static data
        protected override void OnInitialize(BattleAbilityEffectData a_StaticData)
        {
            base.OnInitialize(a_StaticData);

            m_ElementalGroup = a_StaticData.Attributes.GetValue<EBattleAbilityElementalGroup>(EBattleAbilityAttribute.ElementalGroup);

        }

        //! Apply the effect on the battle unit
        public override void ApplyEffects(Unit.BattleUnit a_SourceUnit, TargetFilter.TargetList a_TargetList)
        {
            HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;

            // Every entity is scanned on each application, so the cost grows with the entity
            // count, not the size of the target list.
            foreach (var entity in MonoSingleton<BattleManager>.GetInstance().EntityManager.GetEntities())
            {
                BattleAbilityInstance abilityInstance = entity.GetComponent<BattleAbilityInstanceProjectile>();
                if (abilityInstance != null && abilityInstance.AbilityType.StaticData.ElementalGroup == m_ElementalGroup)
                {
                    // Projectiles are matched by the hex containing their current world position,
                    // not by any grid position they store.
                    AxialCoordinate projectileCellPos = grid.GetGridPositionForWorldPosition(abilityInstance.transform.position);
                    foreach (TargetEntry target in a_TargetList)
                    {
                        if (projectileCellPos == target.TargetGridCoordinate)
                        {
                            abilityInstance.DestroyEntity();
                            // Break after destroying, because one match is enough and the entity
                            // must not be destroyed twice.
                            break;
                        }
                    }
                }
            }
        }

        //! Destroying projectiles is not counted as a unit effect
        public override void CountNumEffects(BattleAbilityRawUnitEffects a_UnitEffects)
        {
            // Don't do anything - we don't want to destroy projectiles here since they are indepentend of the effect visuals.
        }

        //! Append an effect string given a unit effect context
        public override void ApplyRawEffects(RawAbilityEffect a_EffectEntry)
        {
            // We don't want to destroy projectiles here since they are indepentend of the effect visuals.
        }
    }
}
