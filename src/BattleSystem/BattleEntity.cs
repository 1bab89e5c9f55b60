/*
 * Base class for objects driven by the battle simulation. Start marks the entity alive, announces
 * it with BattleEntityCreated on BattleManager's signaller (which is how BattleEntityManager
 * registers it), and then calls OnStart. DestroyEntity only clears the alive flag and runs
 * OnEntityDestroyed; BattleEntityManager removes the GameObject later. The sealed overrides leave
 * subclasses OnStart, UpdateSimulation and OnEntityDestroyed as their hooks.
 */
namespace DalreDex.BattleSystem
{
	using Core;
	using UnityEngine;

    using DalreDex.BattleSystem.Messages;

	public abstract class BattleEntity : MonoComponent
	{
		#region Public Properties
		public bool BattleEntityIsAlive
		{
			get;
			private set;
		}
		#endregion

		#region Scene Creation
		public static ENTITY_TYPE CreateEntity<ENTITY_TYPE>() where ENTITY_TYPE : BattleEntity, new()
		{
			// The GameObject name includes the full type name, because concatenating a Type calls
			// its ToString.
			GameObject obj = new GameObject("BattleEntity_" + typeof(ENTITY_TYPE));
			return obj.AddComponent<ENTITY_TYPE>();
		}
		#endregion

		#region Protected Functions
		protected sealed override void Start()
		{
			BattleEntityIsAlive = true;

			MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Signal(new BattleEntityCreated(this));

			OnStart();
		}

		protected virtual void OnStart()
		{
		}

		protected sealed override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected sealed override void Update()
		{
			base.Update();
		}
		#endregion

		#region Public Functions
		public abstract void UpdateSimulation(float a_DeltaTime);

		public void DestroyEntity()
		{
			BattleEntityIsAlive = false;
			OnEntityDestroyed();
		}

		protected virtual void OnEntityDestroyed()
		{
		}
		#endregion
	}
}
