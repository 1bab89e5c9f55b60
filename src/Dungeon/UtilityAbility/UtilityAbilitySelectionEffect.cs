/*
 * Particle marker on the targeted object. It lasts until DestroyEffect is called and is parented
 * to the object's transform so it follows it; UpdateEffect moves it when the target changes.
 */
using DalreDex.Dungeon;
using DalreDex.Dungeon.Interactable;
using DalreDex.Dungeon.Particles;
using UnityEngine;

namespace DalreDex.Dungeon.UtilityAbility
{
    public class UtilityAbilitySelectionEffect
    {
        private ParticleEffect m_ParticleEffect;

        public UtilityAbilitySelectionEffect( InteractableObject a_SelectedObject )
        {
            m_ParticleEffect = ParticleEffectHelper.CreateParticleEffect( ParticleEffectHelper.EParticleType.CastingSelection,
                                                                          a_SelectedObject.transform.position,
                                                                          ParticleEffect.ELifetime.UntilDestroyed, a_SelectedObject.AttachedDungeonObject.AttachedDungeonManager );
            m_ParticleEffect.transform.parent = a_SelectedObject.transform;
        }

        public void UpdateEffect( InteractableObject a_SelectedObject )
        {
            // Acts only on a change of target. Setting the parent keeps the world position, so
            // localPosition is zeroed to centre the effect on the new object.
            if ( m_ParticleEffect.transform.parent != a_SelectedObject.transform )
            {
                m_ParticleEffect.transform.parent = a_SelectedObject.transform;
                m_ParticleEffect.transform.localPosition = Vector3.zero;
            }
        }

        public void DestroyEffect()
        {
            m_ParticleEffect.DestroyParticleEffect();
        }
    }
}
