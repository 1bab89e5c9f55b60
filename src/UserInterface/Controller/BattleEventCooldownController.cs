/*
 * Feeds a battle cooldown list view, where each row is an event identified by an integer id that
 * RegisterEvent issues. UpdateEvent copies a battle unit's turn delay, health, mana, active order
 * icon and status effects into that row. Sorting and highlighting are forwarded to the view
 * unchanged.
 */
using DalreDex.BattleSystem.Unit;
using DalreDex.Localization;
using DalreDex.Statistics;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Widget;
using UnityEngine;

namespace DalreDex.UserInterface.Controller
{
    public class BattleEventCooldownController : UserInterfaceControllerBase
    {
        private BattleEventCooldownView m_CooldownContainerView;

        /// <summary>
        /// Incremented before use, so the first id is 1. Within one controller, ids are never
        /// reused after UnregisterEvent.
        /// </summary>
        private int m_LastAddedEventID;

        public BattleEventCooldownController()
        {
            m_CooldownContainerView = ViewFactory.CreateView<BattleEventCooldownView>(this);
        }

        public int RegisterEvent(string a_EventImage, Color a_BorderColor, TextLabel a_TextLabel)
        {
            m_LastAddedEventID++;
            m_CooldownContainerView.RegisterEvent(m_LastAddedEventID, a_EventImage, a_BorderColor, a_TextLabel);
            return m_LastAddedEventID;
        }

        public void UnregisterEvent(int a_EventID)
        {
            m_CooldownContainerView.UnregisterEvent(a_EventID);
        }

        public void UpdateEvent(int a_EventID, BattleUnit a_Data)
        {
            // a_Data must be non-null; its Statistics supplies every value sent to the view.
            BattleUnitStatistics battleUnitStats = a_Data.Statistics;

            m_CooldownContainerView.UpdateData(a_EventID, 
                battleUnitStats.CurrentTurnDelay,
                battleUnitStats.GetCurrentTurnDelayPercentage(), 
                battleUnitStats.GetCurrentHealth(),
                battleUnitStats.GetMaxHealth(),
                battleUnitStats.GetCurrentMana(),
                battleUnitStats.GetMaxMana());

            // When the unit has no active order, SetOrderIcon is not called for this row.
            if (a_Data.OrderManager.HasActiveOrder())
            {
                m_CooldownContainerView.SetOrderIcon(a_EventID, a_Data.OrderManager.GetCurrentOrder().GetOrderIconPath());
            }

            // Update status effect icons
            System.Collections.Generic.ICollection<EStatusEffectType> statusEffectKeys = battleUnitStats.GetActiveStatusEffects();
            // The array is sized to the collection's count and filled in enumeration order. For
            // example, two active effects fill slots 0 and 1.
            StatusEffectWidget.Effect[] effectArray = new StatusEffectWidget.Effect[statusEffectKeys.Count];
            int count = 0;
            foreach (EStatusEffectType effect in statusEffectKeys)
            {
                effectArray[count] = new StatusEffectWidget.Effect(battleUnitStats.GetStatusEffectIcon(effect), battleUnitStats.GetStatusEffectProgress(effect));
                count++;
            }

            m_CooldownContainerView.UpdateStatusEffects(a_EventID, effectArray);
        }

        public void SortEventList()
        {
            m_CooldownContainerView.SortList();
        }

        public void HighlightEvent(int a_EventID)
        {
            // Every highlight uses the same 0.5 value and white colour.
            m_CooldownContainerView.HighlightEvent(a_EventID, 0.5f, Color.white);
        }
    }
}
