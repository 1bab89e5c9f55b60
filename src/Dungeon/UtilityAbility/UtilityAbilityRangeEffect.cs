/*
 * Range ring for dungeon abilities: a prefab loaded from Resources is placed at the given point
 * facing forward, scaled uniformly by the range, and revealed by lowering its material's _Cutoff
 * as progress rises from 0 to 1.
 */
using UnityEngine;
using DalreDex.Dungeon.Particles;

using DalreDex.Core;
using DalreDex.Utility;

namespace DalreDex.Dungeon.UtilityAbility
{
    public class UtilityAbilityRangeEffect
    {
        private const string RANGE_EFFECT_PREFAB_PATH = "Dungeon/UtilityAbilityRangeSelectorPrefab";

        public UtilityAbilityRangeEffect( Vector3 a_Position, Vector3 a_Forward, float a_Range )
        {
            GameObject effectPrefab = Resources.Load<GameObject>( RANGE_EFFECT_PREFAB_PATH );

            Assert.Check( effectPrefab != null, "Could not load utility range effect prefab at path " + RANGE_EFFECT_PREFAB_PATH );

            m_AbilityEffect = (GameObject) GameObject.Instantiate( effectPrefab, a_Position, Quaternion.LookRotation( a_Forward ) );
            m_AbilityEffect.transform.localScale = new Vector3( a_Range, a_Range, a_Range );

            Update( 0 );
        }

        public void Update( float a_Progress )
        {
            // Cutoff is 1 - progress, so 0.25 progress gives 0.75. The value is written to
            // sharedMaterial, so every renderer using that material changes too.
            m_AbilityEffect.renderer.sharedMaterial.SetFloat( "_Cutoff", 1 - a_Progress );
        }

        public void DestroyEffect()
        {
            GameObject.Destroy( m_AbilityEffect );
        }

        GameObject m_AbilityEffect;
    }
}
