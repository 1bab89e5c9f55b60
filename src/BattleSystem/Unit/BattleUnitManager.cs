/*
 * Tracks every battle unit reported through the BattleManager's message signaller. Each unit gets
 * a stat display controller and an event in a BattleEventCooldownController. The constructor
 * subscribes to created, destroyed, status-effect inflicted and cured, and damaged messages, so it
 * needs a live BattleManager. Update ticks turn time for living units, refreshes every display,
 * and then sorts the cooldown events. A Downed unit has its display hidden and its event removed,
 * marked by the id -1. Curing Downed shows the display again and registers a new event. Query
 * methods return new lists, so callers cannot change the internal list.
 */
using DalreDex.BattleSystem.Messages;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.Statistics;
using DalreDex.UserInterface.Controller;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.BattleSystem.Unit
{
    public class BattleUnitManager
    {
        #region Members
        private BattleEventCooldownController m_BattleEventUIController;
        /// <summary>
        /// One entry per registered unit, in registration order; GetUnitByIndex indexes straight
        /// into this list.
        /// </summary>
        private List<BattleUnitEntry> m_BattleUnitList = new List<BattleUnitEntry>();
        /// <summary>
        /// Each link holds one subscription and is filled by reference when Link is called in the
        /// constructor.
        /// </summary>
        private SignalLink m_BattleUnitCreatedLink = new SignalLink();
        private SignalLink m_BattleUnitDestroyedLink = new SignalLink();
        private SignalLink m_BattleUnitStatusEffectInflictedLink = new SignalLink();
        private SignalLink m_BattleUnitStatusEffectCuredLink = new SignalLink();
        private SignalLink m_BattleUnitDamagedLink = new SignalLink();
        #endregion

        private class BattleUnitEntry
        {
            public BattleUnit m_BattleUnit;
            public BattleUnitStatDisplayController m_StatDisplayController;
            /// <summary>
            /// -1 means the unit currently has no cooldown event, which is the case while it is
            /// Downed.
            /// </summary>
            public int m_CooldownViewEventId;
        }

        public BattleUnitManager()
        {
            // All five subscriptions go through the BattleManager singleton, which must already
            // exist when this manager is constructed.
            MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Link<BattleUnitCreatedMessage>(ref m_BattleUnitCreatedLink, OnBattleUnitCreated);
            MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Link<BattleUnitDestroyedMessage>(ref m_BattleUnitDestroyedLink, OnBattleUnitDestroyed);
            MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Link<BattleUnitStatusEffectInflictedMessage>(ref m_BattleUnitStatusEffectInflictedLink, OnBattleUnitStatusEffectInflicted);
            MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Link<BattleUnitStatusEffectCuredMessage>(ref m_BattleUnitStatusEffectCuredLink, OnBattleUnitStatusEffectCured);
            MonoSingleton<BattleManager>.GetInstance().BattleMessageSignaller.Link<BattleUnitDamagedMessage>(ref m_BattleUnitDamagedLink, OnBattleUnitDamaged);
            m_BattleEventUIController = new BattleEventCooldownController();
        }
        //-----------------------------------------------------------------------------

        public void Update(float a_TurnTime)
        {
            // Every registered unit is visited, including dead ones, so their displays keep
            // refreshing.
            foreach (BattleUnitEntry entry in m_BattleUnitList)
            {
                // Tick turn times of remaining battle units.
                if (entry.m_BattleUnit.Statistics.IsAlive())
                {
                    // Only living units advance their turn time.
                    entry.m_BattleUnit.UpdateTurnTime(a_TurnTime);
                }

                // Display stats.
                UpdateStatDisplay(entry);
            }

            // Sort event list after all event values have been updated.
            m_BattleEventUIController.SortEventList();
        }
        //-----------------------------------------------------------------------------

        public void Destroy()
        {
            // Only the cooldown controller is torn down here; stat displays are destroyed one by
            // one in DeregisterUnit.
            m_BattleEventUIController.Destroy();
        }
        //-----------------------------------------------------------------------------

        private void OnBattleUnitCreated(BattleUnitCreatedMessage a_Message)
        {
            RegisterUnit(a_Message.Unit);
        }

        //-----------------------------------------------------------------------------

        private void OnBattleUnitDestroyed(BattleUnitDestroyedMessage a_Message)
        {
            DeregisterUnit(a_Message.Unit);
        }

        //-----------------------------------------------------------------------------

        private void RegisterUnit(BattleUnit a_Unit)
        {
            // Duplicate registration is rejected; the lookup compares BattleUnit references with a
            // linear search.
            Assert.Check(m_BattleUnitList.Find(obj => obj.m_BattleUnit == a_Unit) == null, "BattleUnit has already been registered");

            BattleUnitEntry entry = new BattleUnitEntry();
            entry.m_BattleUnit = a_Unit;
            entry.m_StatDisplayController = new BattleUnitStatDisplayController(a_Unit);
            // The event is registered immediately, so a unit created already Downed still gets an
            // event until the Downed message arrives.
            entry.m_CooldownViewEventId = CreateCooldownViewEvent(a_Unit);
            m_BattleUnitList.Add(entry);
        }

        //-----------------------------------------------------------------------------

        private void DeregisterUnit(BattleUnit a_Unit)
        {
            BattleUnitEntry entry = m_BattleUnitList.Find(obj => obj.m_BattleUnit == a_Unit);
            Assert.Check(entry != null, "BattleUnit has not yet been registered");

            // A Downed unit's event was already unregistered, so unregistering it again is
            // skipped.
            if (entry.m_CooldownViewEventId != -1)
            {
                m_BattleEventUIController.UnregisterEvent(entry.m_CooldownViewEventId);
            }

            entry.m_StatDisplayController.Destroy();
            // Removing an entry shifts every later entry down one place, so indices from
            // GetUnitByIndex change.
            m_BattleUnitList.Remove(entry);
        }

        //-----------------------------------------------------------------------------

        public int GetUnitCount()
        {
            return m_BattleUnitList.Count;
        }

        //-----------------------------------------------------------------------------

        public BattleUnit GetUnitByIndex(int a_Index)
        {
            // Valid indices run from 0 to GetUnitCount() - 1; outside that range the list throws
            // ArgumentOutOfRangeException.
            return m_BattleUnitList[a_Index].m_BattleUnit;
        }

        //-----------------------------------------------------------------------------

        private List<BattleUnit> GetAllUnits_Internal()
        {
            // Builds a new snapshot each call, sized to the current unit count.
            List<BattleUnit> battleUnits = new List<BattleUnit>(m_BattleUnitList.Count);

            foreach (BattleUnitEntry entry in m_BattleUnitList)
            {
                battleUnits.Add(entry.m_BattleUnit);
            }

            return battleUnits;
        }

        //-----------------------------------------------------------------------------

        public IEnumerable<BattleUnit> GetAllUnits()
        {
            return GetAllUnits_Internal();
        }

        //-----------------------------------------------------------------------------

        public IEnumerable<BattleUnit> GetUnits(Predicate<BattleUnit> a_Predicate)
        {
            // FindAll returns a new list, which is empty when no unit matches.
            return GetAllUnits_Internal().FindAll(a_Predicate);
        }

        //-----------------------------------------------------------------------------

        private BattleUnitEntry FindUnitEntry(BattleUnit a_BattleUnit)
        {
            // Returns null when the unit is not registered; GetUnitEntry is the variant that
            // asserts.
            return m_BattleUnitList.Find(obj => obj.m_BattleUnit == a_BattleUnit);
        }

        //-----------------------------------------------------------------------------

        private BattleUnitEntry GetUnitEntry(BattleUnit a_BattleUnit)
        {
            BattleUnitEntry entry = FindUnitEntry(a_BattleUnit);
            Assert.Check(entry != null, "Could not get entry for battle unit " + a_BattleUnit);
            return entry;
        }

        //-----------------------------------------------------------------------------

        private void UpdateStatDisplay(BattleUnitEntry a_Entry)
        {
            // Get turn queue position.
            int turnQueuePosition = MonoSingleton<BattleManager>.GetInstance().TurnManager.GetTurnQueuePosition(a_Entry.m_BattleUnit);

            // Update display data.
            a_Entry.m_StatDisplayController.SetPosition(GetStatDisplayPositionForUnit(a_Entry));
            // The turn queue position comes from the TurnManager and is passed to the display
            // together with the unit.
            a_Entry.m_StatDisplayController.UpdateData(a_Entry.m_BattleUnit, turnQueuePosition);

            // Update turn event.
            if (a_Entry.m_CooldownViewEventId != -1)
            {
                m_BattleEventUIController.UpdateEvent(a_Entry.m_CooldownViewEventId, a_Entry.m_BattleUnit);
            }
        }

        //-----------------------------------------------------------------------------

        private Vector2 GetStatDisplayPositionForUnit(BattleUnitEntry a_Entry)
        {
            // WorldToScreenPoint measures y from the bottom of the screen, and assigning the
            // result to a Vector2 drops the depth.
            Vector2 screenPosition = Camera.main.WorldToScreenPoint(a_Entry.m_BattleUnit.transform.position);
            // Flips y to measure from the top; with a 1080-pixel-high screen, a point at y 300
            // becomes 780.
            screenPosition.y = Screen.height - screenPosition.y;
            return screenPosition;
        }

        //-----------------------------------------------------------------------------

        private void OnBattleUnitStatusEffectInflicted(BattleUnitStatusEffectInflictedMessage a_Message)
        {
            // Downed is the only status effect this manager reacts to.
            if (a_Message.StatusEffect == EStatusEffectType.Downed)
            {
                BattleUnitEntry entry = GetUnitEntry(a_Message.AffectedUnit);
                entry.m_StatDisplayController.Hide();

                // Unregister cooldown event.
                m_BattleEventUIController.UnregisterEvent(entry.m_CooldownViewEventId);
                // Marking the id -1 makes Update and DeregisterUnit skip this unit's event.
                entry.m_CooldownViewEventId = -1;
            }
        }

        //-----------------------------------------------------------------------------

        private void OnBattleUnitStatusEffectCured(BattleUnitStatusEffectCuredMessage a_Message)
        {
            if (a_Message.StatusEffect == EStatusEffectType.Downed)
            {
                BattleUnitEntry entry = GetUnitEntry(a_Message.AffectedUnit);
                entry.m_StatDisplayController.Show();
                // The new event id may differ from the one removed when the unit went down.
                entry.m_CooldownViewEventId = CreateCooldownViewEvent(a_Message.AffectedUnit);
            }
        }

        //-----------------------------------------------------------------------------

        private int CreateCooldownViewEvent(BattleUnit a_Unit)
        {
            // Reads FactionInfo, so the unit's faction must already be set when this runs.
            return m_BattleEventUIController.RegisterEvent(a_Unit.PortraitImagePath, a_Unit.Faction.FactionInfo.FactionColor, a_Unit.DisplayName);
        }

        //-----------------------------------------------------------------------------

        private void OnBattleUnitDamaged(BattleUnitDamagedMessage a_Message)
        {
            // Checks liveness after the damage has been applied, so a killing blow does not
            // highlight the event.
            if (a_Message.Target.Statistics.IsAlive())
            {	// Don't flash the portrait if the damage killed it, looks better.
                BattleUnitEntry entry = GetUnitEntry(a_Message.Target);
                m_BattleEventUIController.HighlightEvent(entry.m_CooldownViewEventId);
            }
        }
    }
}
