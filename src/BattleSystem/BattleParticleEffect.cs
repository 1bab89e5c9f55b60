/*
 * Particle effect that runs on battle simulation time. Each UpdateSimulation sets the playback
 * speed of all child particle systems. The effect then ends either after a fixed lifetime, when
 * m_SimulationLifeTime is positive, or once no child system is alive. When it is destroyed, it
 * spawns each m_OnDeath prefab at its own position and rotation.
 */
namespace DalreDex.BattleSystem
{
	using Core;
	using UnityEngine;

	public class BattleParticleEffect : BattleEntity
	{
		#region Scene Properties
		/// <summary>
		/// A value of zero or below disables the fixed lifetime, and the effect ends when its
		/// particles die out.
		/// </summary>
		[SerializeField]
		private float m_SimulationLifeTime = -1.0f;

		[SerializeField]
		private BattleParticleEffect[] m_OnDeath = null;
		#endregion

		#region Public Properties
		public float SimulationSpeed
		{
			get;
			set;
		}
		#endregion

		#region Protected Functions
		protected override void OnStart()
		{
			m_ParticleSystems = GetComponentsInChildren<ParticleSystem>();
			SimulationSpeed = 1.0f;
		}

		protected override void OnEntityDestroyed()
		{
			base.OnEntityDestroyed();

			if (m_OnDeath != null)
			{
				foreach (var item in m_OnDeath)
				{
					Instantiate(item.gameObject, transform.position, transform.rotation);
				}
			}
		}

		#endregion

		#region Public Functions
		public override void UpdateSimulation(float a_DeltaTime)
		{
			float deltaTimeUnit = BattleUtilities.GetTimeSpeedUnit(a_DeltaTime);
			foreach (ParticleSystem entry in m_ParticleSystems)
			{
				// A simulation delta of 0.008 against a frame delta of 0.016 gives 0.5, so with
				// SimulationSpeed 1 the particles play at half speed.
				entry.playbackSpeed = deltaTimeUnit * SimulationSpeed;
			}

			if (m_SimulationLifeTime > 0.0f)
			{
				// The timer advances by scaled time, so at speed 2 a 3 second lifetime ends after
				// 1.5 seconds of simulation time.
				m_LifeTimeTimer += a_DeltaTime * SimulationSpeed;

				if (m_LifeTimeTimer >= m_SimulationLifeTime)
				{
					DestroyEntity();
				}
			}
			else
			{
				bool stillActive = false;
				foreach (ParticleSystem entry in m_ParticleSystems)
				{
					// IsAlive(true) also counts the system's own child systems.
					if (entry.IsAlive(true))
					{
						stillActive = true;
					}
				}

				if (stillActive == false)
				{
					DestroyEntity();
				}
			}
		}

		public bool WillAutoDestroyParticleEffect()
		{
			return m_SimulationLifeTime > 0.0f;
		}

		#endregion

		#region Private Data
		private float m_LifeTimeTimer;
		private ParticleSystem[] m_ParticleSystems;
		#endregion
	}
}
