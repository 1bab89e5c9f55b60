using DalreDex.BattleSystem.AI;
using DalreDex.BattleSystem.Unit.Movement;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core;
using UnityEngine;
using DalreDex.Core.Signal;
using DalreDex.Localization;
using DalreDex.BattleSystem.Messages;
using DalreDex.StaticData;
using DalreDex.BattleSystem.BattleAbility;
using System;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.BattleSystem.Unit
{
	/// <summary>
	/// Hub for a unit's components; they are found on the same object and reached through these
	/// properties.
	/// </summary>
	public class BattleUnit : BattleEntity
	{
		#region fields
		private MovementBase m_Movement;
		private BattleUnitOrderManager m_OrderManager;
		private BattleUnitStatistics m_Statistics;
		private BattleUnitFaction m_Faction;
		private BattleUnitAbilities m_Abilities;
		private BattleUnitAnimations m_Animations;

		private AIBrains m_Brains;
		#endregion fields

		// Communication
		private MultiMessageSignaller m_UnitMessageSignaller = new MultiMessageSignaller();
		private SignalLink m_OrderRejectedSignalLink = new SignalLink();

		#region public
		#region Gettors/Settors
		public AxialCoordinate GridPosition { get { return m_Movement.GridPosition; } }

		public MovementBase MovementComponent { get { return m_Movement; } }

		public BattleUnitOrderManager OrderManager { get { return m_OrderManager; } }

		public BattleUnitStatistics Statistics { get { return m_Statistics; } }

		public BattleUnitFaction Faction { get { return m_Faction; } }

		public BattleUnitAbilities Abilities { get { return m_Abilities; } }

		public BattleUnitAnimations Animations { get { return m_Animations; } }

		public AIBrains Brains { get { return m_Brains; } set { m_Brains = value; } }

		// Used by units as a communcation method instead of directly calling stuff between components and each other
		public MultiMessageSignaller UnitMessageSignaller { get { return m_UnitMessageSignaller; } }

		public string PortraitImagePath { get; private set; }

		public TextLabel DisplayName { get; private set; }

		// Some units like attackers, does not get to continue their turns until some time has passed (an damage-animation for example)
		public bool CanStartTurn { get; private set; }
		#endregion Gettors/Settors

		public void Initialize(float a_AddedTurnDelay, string a_PortraitPath, TextLabel a_DisplayName)
		{
			PortraitImagePath = a_PortraitPath;
			DisplayName = a_DisplayName;

			// Linked before the components initialize, so a rejection raised during setup is still
			// logged.
			m_UnitMessageSignaller.Link<BattleOrderRejectedMessage>(ref m_OrderRejectedSignalLink, OnOrderRejected);

			// Update all component links on the unit
			RefreshComponentLinks();

			// Initialize all unit components
			m_Movement.Initialize();
			m_OrderManager.Initialize();
			m_Statistics.Initialize();
			m_Faction.Initialize();
			m_Abilities.Initialize();
			m_Animations.Initialize();

			// Send signals to add this unit to its needed systems
			// The unit should be initialized at this point
			MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Signal(new BattleUnitCreatedMessage(this));

			// The added delay offsets when this unit's first turn comes up.
			m_Statistics.SetCurrentTurnDelay(1.0f, a_AddedTurnDelay);

			CanStartTurn = true;
		}

		protected override void OnEntityDestroyed()
		{
			// Every component gets its destroy notice before the battle is told the unit is gone.
			var list = GetComponents<BattleUnitComponentBase>();
			foreach (var component in list)
			{
				component.OnUnitDestroyed();
			}
			
			// Send signal that the Unit has been destroyed
			MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Signal(new BattleUnitDestroyedMessage(this));
		}

		public void DestroyUnit()
		{
			Assert.Check(BattleEntityIsAlive, "Unit cannot be destroyed when it is already dead");

			DestroyEntity();
		}

		private void OnOrderRejected(BattleOrderRejectedMessage a_Message)
		{
			Debug.LogError("Order Rejected! Type: " + a_Message.OrderHandler.GetType());
		}

		public override void UpdateSimulation(float a_DeltaTime)
		{
			// The scaled time is the delta time when taking the current state into consideration. It scales the incoming time depending on the state
			float timeMultiplier = m_Statistics.GetTimeMultiplierValue();

			// Update all components
			m_Movement.UpdateSimulation(a_DeltaTime * timeMultiplier);
			m_OrderManager.UpdateSimulation(a_DeltaTime * timeMultiplier);
			m_Statistics.UpdateSimulation(a_DeltaTime * timeMultiplier);
			m_Faction.UpdateSimulation(a_DeltaTime * timeMultiplier);
			m_Animations.UpdateSimulation(a_DeltaTime * timeMultiplier);

			// Update the cooldown time last to get accurate values for the current frame
			m_Statistics.UpdateSimulationNonScaledTime(a_DeltaTime);
		}

		public void UpdateTurnTime(float a_DeltaTime)
		{
			// The scaled time is the delta time when taking the current state into consideration. It scales the incoming time depending on the state
			float timeMultiplier = m_Statistics.GetTimeMultiplierValue();

			// Update the action delay timers
			m_Statistics.UpdateTurnTime(a_DeltaTime * timeMultiplier);
		}

		public void RefreshComponentLinks()
		{
			// A bit ugly that other units uses this
			m_Movement = this.GetRequiredComponent<MovementBase>();
			m_OrderManager = this.GetRequiredComponent<BattleUnitOrderManager>();
			m_Statistics = this.GetRequiredComponent<BattleUnitStatistics>();
			m_Faction = this.GetRequiredComponent<BattleUnitFaction>();
			m_Abilities = this.GetRequiredComponent<BattleUnitAbilities>();
			m_Animations = this.GetRequiredComponent<BattleUnitAnimations>();
		}

		public void MeleeAttack(BattleUnit a_Target)
		{
			Vector3 target = a_Target.transform.position - transform.position;
			// Faces the target first; the attack direction is flattened only by the positions
			// given.
			transform.forward = target.normalized;

			BattleUnitAnimations.AnimationRequest attackAnimation = new BattleUnitAnimations.AnimationRequest(EBattleUnitAnimation.Attack, false, Statistics.GetAttackSpeedModifier());
			attackAnimation.RegisterCallback(() =>
			{
				// Damage lands halfway through the animation, and only if the attacker is still
				// alive (not downed) then.
				if (BattleEntityIsAlive == true && Statistics.IsAlive())
				{
					Assert.Check(a_Target.Faction.GetRelationTo(Faction.FactionID) == EFactionRelation.Enemy, "Trying to attack a friendly or neutral unit");

					a_Target.Statistics.DealMeleeDamage(this);
				}
			}, 0.5f);

			// At the end of the animation the unit may take turns again.
			attackAnimation.RegisterCallback(() =>
			{
				// The unit will wait for the animation to complete before acting again
				CanStartTurn = true;
				Debug.Log("AttackAnimation finished");
			}, 1.0f);

			// Cleared before playback starts, so the unit cannot start a turn until the end
			// callback runs.
			CanStartTurn = false;
			m_Animations.PlayAnimation(attackAnimation);
		}

		public void StopMeleeAttack()
		{
			m_Animations.StopAnimation(EBattleUnitAnimation.Attack);
		}

		public void OnDownedStatusCured()
		{
			gameObject.SetActive(true);
			MovementComponent.OnDownedStatusCured();
		}

		public void OnDownedStatusInflicted()
		{
			// Deactivating the object also stops its Unity updates while downed; orders are
			// dropped so none resume on cure.
			gameObject.SetActive(false);
			MovementComponent.OnDownedStatusInflicted();
			OrderManager.StopAllOrders();
		}
		#endregion public
	}
}
