using UnityEngine;
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.BattleSystem.Messages;
using DalreDex.BattleSystem.Unit;
using DalreDex.Statistics;

namespace DalreDex.BattleSystem.Turn
{
	/// <summary>
	/// Class which manages character/monster turns:
	/// - Creates turn instances for the currently active character
	/// - Sorts battle units upon each turn
	/// </summary>
	public class BattleTurnManager
	{
		private class BattleUnitEntry
		{
			public BattleUnit m_BattleUnit;
		}

		/// <summary>
		/// Constructs a turnmanager instance
		/// </summary>
		public BattleTurnManager(BattleManager a_Manager)
		{
			// Keeps the queue in step with unit creation, destruction, downing and revival.
			a_Manager.BattleMessageSignaller.Link<BattleUnitCreatedMessage>(ref m_BattleUnitCreatedLink, OnBattleUnitCreated);
			a_Manager.BattleMessageSignaller.Link<BattleUnitDestroyedMessage>(ref m_BattleUnitDestroyedLink, OnBattleUnitDestroyed);
			a_Manager.BattleMessageSignaller.Link<BattleUnitStatusEffectInflictedMessage>(ref m_BattleUnitStatusEffectInflictedLink, OnBattleUnitStatusEffectInflicted);
			a_Manager.BattleMessageSignaller.Link<BattleUnitStatusEffectCuredMessage>(ref m_BattleUnitStatusEffectCuredLink, OnBattleUnitStatusEffectCured);
		}
	
		/// <summary>
		/// Destroys the turn manager
		/// </summary>
		public void DestroyTurnManager()
		{
			if(HasTurnHandler())
			{
				m_CurrentTurnHandler.Destroy();
				m_CurrentTurnHandler = null;
			}
		}
		
		/// <summary>
		/// Updates the turn manager
		/// </summary>
		public void Update()
		{
			// While a handler is active, no other unit can start a turn.
			if(HasTurnHandler())
			{
				// Update currently active turn handler
				m_CurrentTurnHandler.Update(Time.deltaTime);
				
				// If current turnhandler has completed its turn, signal the end of the turn and destroy it
				if(m_CurrentTurnHandler.TurnCompleted)
				{
					// Signals before Destroy so that ActiveUnit is still available to listeners.
					BattleManager.GetInstance().BattleMessageSignaller.Signal<BattleUnitTurnHandlerEnded>(new BattleUnitTurnHandlerEnded(m_CurrentTurnHandler.ActiveUnit));
					
					m_CurrentTurnHandler.Destroy();
					m_CurrentTurnHandler = null;
				}
			}
			else if(m_BattleUnitList.Count > 0)
			{
				// Delays may have changed since the last sort, so the list is re-sorted before
				// choosing.
				SortBattleUnitList();
				
				foreach(BattleUnitEntry entry in m_BattleUnitList)
				{
					// Picks the first eligible unit in ascending delay order. Units that are not
					// ready are skipped, not waited on.
					if( // unit is ready for its turn
						entry.m_BattleUnit.Statistics.CurrentTurnDelay <= 0.0f &&
						entry.m_BattleUnit.Statistics.IsAlive() &&
						!entry.m_BattleUnit.OrderManager.HasActiveOrder() &&
						entry.m_BattleUnit.CanStartTurn
					)
					{
						// start the units turn
						Assert.Check(m_CurrentTurnHandler == null, "Trying to create a turn handler while there already is an active turn handler");
						m_CurrentTurnHandler = TurnHandlerFactory.CreateTurnHandlerForUnit(entry.m_BattleUnit);
						BattleManager.GetInstance().BattleMessageSignaller.Signal<BattleUnitTurnHandlerStarted>(new BattleUnitTurnHandlerStarted(entry.m_BattleUnit));

						// Only one turn handler is started per update.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns true if there is a turn handler active
		/// </summary>
		public bool HasTurnHandler()
		{
			return m_CurrentTurnHandler != null;
		}

		/// <summary>
		/// Adds a new battle unit entry
		/// </summary>
		private void AddBattleUnitEntry(BattleUnit a_Unit)
		{
			BattleUnitEntry unitentry = new BattleUnitEntry();
			unitentry.m_BattleUnit = a_Unit;
			m_BattleUnitList.Add(unitentry);
			
			// Keeps the list ordered for GetTurnQueuePosition and GetTimeUntilNextTurn.
			SortBattleUnitList();
		}

		/// <summary>
		/// Removes the battle unit entry
		/// </summary>
		private void RemoveBattleUnitEntry(BattleUnit a_Unit)
		{
			BattleUnitEntry unitentry = GetEntryForBattleUnit(a_Unit);
			m_BattleUnitList.Remove(unitentry);
		}
		
		/// <summary>
		/// Called when a battle unit is created:
		/// - Registers the new battle unit to the list
		/// - Sorts the list to force an update
		/// </summary>
		private void OnBattleUnitCreated(BattleUnitCreatedMessage a_Message)
		{
			// Units created dead are never queued. Curing Downed adds them later.
			if(a_Message.Unit.Statistics.IsAlive())
			{
				AddBattleUnitEntry(a_Message.Unit);
			}
		}

		/// <summary>
		/// Called when a battle unit is destroyed:
		/// - Removes the battle unit from its list
		/// </summary>
		private void OnBattleUnitDestroyed(BattleUnitDestroyedMessage a_Message)
		{
			// Guarded because a downed unit has already left the queue.
			if(HasEntryForBattleUnit(a_Message.Unit))
			{
				RemoveBattleUnitEntry(a_Message.Unit);
			}
		}

		/// <summary>
		/// Called when a battle unit status effect has been inflicted upon a unit:
		/// - If unit has gone downed, removes it from the list
		/// </summary>
		public void OnBattleUnitStatusEffectInflicted(BattleUnitStatusEffectInflictedMessage a_Message)
		{
			if(a_Message.StatusEffect == EStatusEffectType.Downed)
			{
				// A downed unit must be in the queue, otherwise the removal asserts.
				Assert.Check(HasEntryForBattleUnit(a_Message.AffectedUnit), "Unit has been downed but has not been registered to the turn manager");
				
				// Downed - remove from turn queue
				RemoveBattleUnitEntry(a_Message.AffectedUnit);
			}
		}
		
		/// <summary>
		/// Called when a battle unit status effect has been cured from a unit:
		/// - If unit has been revived, add it to the battle queue
		/// </summary>
		public void OnBattleUnitStatusEffectCured(BattleUnitStatusEffectCuredMessage a_Message)
		{
			if(a_Message.StatusEffect == EStatusEffectType.Downed)
			{
				// A revived unit must not already be queued, which prevents duplicate entries.
				Assert.Check(!HasEntryForBattleUnit(a_Message.AffectedUnit), "Unit has been revived but already registered to the TurnManager");
				AddBattleUnitEntry(a_Message.AffectedUnit);
			}
		}

		/// <summary>
		/// Returns the battleunitentry which contains the given battle unit
		/// </summary>
		private BattleUnitEntry GetEntryForBattleUnit(BattleUnit a_BattleUnit)
		{
			BattleUnitEntry entry = FindEntryForBattleUnit(a_BattleUnit);
			// A missing unit trips the assert, and the method then returns null.
			Assert.Check(entry != null, "Could not get entry for battle unit. Entry not found");
			return entry;
		}

		/// <summary>
		/// Tries to find the battleunitentry which contains the given battle unit
		/// </summary>
		private BattleUnitEntry FindEntryForBattleUnit(BattleUnit a_BattleUnit)
		{
			return m_BattleUnitList.Find(delegate(BattleUnitEntry obj) { return obj.m_BattleUnit == a_BattleUnit; });
		}
		
		/// <summary>
		/// Returns true if the turn manager has registered a battle unit entry for the given unit
		/// </summary>
		private bool HasEntryForBattleUnit(BattleUnit a_Unit)
		{
			return FindEntryForBattleUnit(a_Unit) != null;
		}

		/// <summary>
		/// Sorts the battle unit list by the regular sorting routine
		/// </summary>
		private void SortBattleUnitList()
		{
			m_BattleUnitList.Sort(
				delegate(BattleUnitEntry lhs, BattleUnitEntry rhs)
				{
					// Sorts ascending by delay. List.Sort is unstable, so units with equal delays
					// may swap order.
					return lhs.m_BattleUnit.Statistics.CurrentTurnDelay.CompareTo(rhs.m_BattleUnit.Statistics.CurrentTurnDelay);
				}
			);
		}

		/// <summary>
		/// Returns the position of the given battle unit in the queue, or -1 if the unit is not in the list
		/// </summary>
		public int GetTurnQueuePosition(BattleUnit a_Unit)
		{
			// Reflects the order from the last sort, not live delays.
			return m_BattleUnitList.FindIndex( delegate(BattleUnitEntry obj) { return obj.m_BattleUnit == a_Unit; } );
		}

		/// <summary>
		/// Returns the time to the next turn
		/// </summary>
		public float GetTimeUntilNextTurn()
		{
			// Throws on an empty queue. After sorting, index 0 is the lowest delay.
			return m_BattleUnitList[0].m_BattleUnit.Statistics.CurrentTurnDelay;
		}
		
		private List<BattleUnitEntry> m_BattleUnitList = new List<BattleUnitEntry>();
		private TurnHandlerBase m_CurrentTurnHandler;

		private SignalLink m_BattleUnitCreatedLink = new SignalLink();
		private SignalLink m_BattleUnitDestroyedLink = new SignalLink();
		private SignalLink m_BattleUnitStatusEffectInflictedLink = new SignalLink();
		private SignalLink m_BattleUnitStatusEffectCuredLink = new SignalLink();
	}
}
