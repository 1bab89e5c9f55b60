/*
 * Tracks every live BattleEntity. The constructor subscribes to BattleEntityCreated, so every
 * entity that starts is added to the list. Update advances each entity, queues dead ones together
 * with their child entities, and destroys their GameObjects after the loop. Destroy tears down
 * whatever remains.
 */
namespace DalreDex.BattleSystem
{
	using Core;
	using Core.Signal;
	using System.Collections.Generic;
	using UnityEngine;

    using DalreDex.BattleSystem.Messages;

	public class BattleEntityManager
	{
		#region Public Function
		public BattleEntityManager()
		{
			// Requires the BattleManager singleton to exist already; BattleManager.Initialize
			// constructs this manager after the component has been added.
			MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Link<BattleEntityCreated>(ref m_EntityCreatedLink, OnEntityCreated);
		}

		public void Update(float a_DeltaTime)
		{
			foreach (BattleEntity entity in m_EntityList)
			{
				Assert.Check(entity != null, "Found a NULL entity in the EntityList");

				entity.UpdateSimulation(a_DeltaTime);
				if (entity.BattleEntityIsAlive == false)
				{
					MarkEntityForDeletion(entity);
				}
			}

			// Deletion waits until after the update loop, because m_EntityList cannot be modified
			// while it is being iterated.
			foreach (BattleEntity entity in m_DeadEntityList)
			{
				DestroyEntity_Internal(entity);

				m_EntityList.Remove(entity);
			}
			m_DeadEntityList.Clear();
		}

		private void MarkEntityForDeletion(BattleEntity a_Entity)
		{
			if (a_Entity.BattleEntityIsAlive)
			{
				a_Entity.DestroyEntity();
			}
			//Get all the entities that are this one or a child of this one.
			BattleEntity[] childEntities = a_Entity.GetComponentsInChildren<BattleEntity>();
			foreach (var child in childEntities)
			{
				if (child != a_Entity)
				{
					MarkEntityForDeletion(child);
				}
			}

			m_DeadEntityList.Add(a_Entity);
		}

		private void DestroyEntity_Internal(BattleEntity a_Entity)
		{
			if (a_Entity.BattleEntityIsAlive)
			{
				a_Entity.DestroyEntity();
			}
			// Object.Destroy is deferred to the end of the frame, so the entity's GameObject still
			// exists for the rest of this Update.
			UnityEngine.Object.Destroy(a_Entity.gameObject);
		}

		public void Destroy()
		{
			foreach (BattleEntity entity in m_EntityList)
			{
				DestroyEntity_Internal(entity);
			}
			m_EntityList.Clear();
		}

		private void OnEntityCreated(BattleEntityCreated a_Message)
		{
			// The check catches an entity that announces itself twice, for example if Start were
			// invoked again.
			Assert.Check(m_EntityList.Contains(a_Message.Entity) == false, "BattleEntity has already been registered");
			m_EntityList.Add(a_Message.Entity);
		}

		public IEnumerable<BattleEntity> GetEntities()
		{
			return m_EntityList;
		}
		#endregion

		#region Private Data
		private SignalLink m_EntityCreatedLink = new SignalLink();

		private List<BattleEntity> m_EntityList = new List<BattleEntity>();
		private List<BattleEntity> m_DeadEntityList = new List<BattleEntity>();
		#endregion
	}
}
