/*
 * A particle effect that is a dungeon object and keeps track of its own lifetime. A SingleCycle
 * effect adds the frame time on every update and destroys its GameObject once the total passes the
 * particle system's duration. An UntilDestroyed effect stays until DestroyParticleEffect is
 * called. The lifetime type and the timer are both saved, so a restored effect resumes its
 * countdown.
 */
using UnityEngine;
using DalreDex.Core;
using DalreDex.Dungeon;
using DalreDex.Saving;

namespace DalreDex.Dungeon.Particles
{
public class ParticleEffect : DungeonObjectComponent
{
    public enum ELifetime
    {
        SingleCycle,
        UntilDestroyed
    }

    private ELifetime m_LifetimeType = ELifetime.SingleCycle;
    private float m_LifetimeTimer = 0.0f;

    public ELifetime LifetimeType
    {
        get 
        { 
            return m_LifetimeType; 
        }
        set
        {
            m_LifetimeType = value;
        }
    }
    
    override protected void SerializeData( SavableObjectSerializer a_Serializer )
    {
        // The same code serves both reading and writing: the enum goes through an int by
        // reference, and the value that comes back is cast back into the field.
        int lifeTimeTypeAsInt = (int)m_LifetimeType;
        a_Serializer.Serialize( ref lifeTimeTypeAsInt );
        m_LifetimeType = (ELifetime)lifeTimeTypeAsInt;

        a_Serializer.Serialize( ref m_LifetimeTimer );
    }

    override protected void DoUpdate()
    {
        base.DoUpdate();

        if (m_LifetimeType == ELifetime.SingleCycle)
        {
            m_LifetimeTimer += Time.deltaTime;
            if( m_LifetimeTimer > particleSystem.duration )
            {
                DestroyParticleEffect();
            }
        }
    }

    public void DestroyParticleEffect()
    {
        GameObject.Destroy( this.gameObject );
    }
}
}
