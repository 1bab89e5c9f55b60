/*
 * Maps each EParticleType to a prefab under Resources and instantiates it through
 * DungeonObjectHelper, so the new object belongs to the given level manager. The lifetime passed
 * in is then stored on the effect.
 */
using UnityEngine;

namespace DalreDex.Dungeon.Particles
{
public class ParticleEffectHelper
{
    public enum EParticleType 
    { 
        CastingSelection, 
	};

	public static ParticleEffect CreateParticleEffect( EParticleType a_ParticleType, Vector3 a_Position, ParticleEffect.ELifetime a_Lifetime, DungeonLevelManager a_LevelManager )
	{
		ParticleEffect effect = null;
		GameObject prefab = GetPrefabForParticleEffect( a_ParticleType );
		if( prefab != null )
		{
            GameObject effectObject = DungeonObjectHelper.Instantiate( prefab, a_Position, Quaternion.identity, a_LevelManager );

            // The prefab is expected to carry a ParticleEffect component on its root.
            effect = effectObject.GetComponent< ParticleEffect >();
            effect.LifetimeType = a_Lifetime;
		}
		// Returns null when the prefab could not be loaded, after the asserts have run.
		return effect;
	}
	
	static GameObject GetPrefabForParticleEffect( EParticleType a_Type )
	{
		GameObject particlePrefab;
		switch( a_Type )
		{
			case EParticleType.CastingSelection:
				// The path is relative to a Resources folder; Resources.Load returns null when
				// nothing is found there.
				particlePrefab = Resources.Load< GameObject >( "Particles/SelectionParticles" );
				break;
				
			default:
                DalreDex.Core.Assert.Fail( "Could not find particle effect for type " + a_Type.ToString() );
				particlePrefab = null;
				break;
		}
		DalreDex.Core.Assert.Check( particlePrefab != null, "Could not load particle prefab for type " + a_Type.ToString() );
		return particlePrefab;
	}
}
}
