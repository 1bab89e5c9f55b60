using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.OrderHandler;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;
using DalreDex.Statistics;
using DalreDex.UserInterface.Widget;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.UserInterface.Controller
{
	public class BattleUnitStatDisplayController : UserInterfaceControllerBase
	{
		#region Private Members
		private BattleUnitStatDisplayView m_DisplayView;
		private int m_LastOrderHandlerType = -1;
		private List<StatusEffectEntry> m_ActiveStatusEffects = new List<StatusEffectEntry>(4);
		#endregion

		#region Constructor
		public BattleUnitStatDisplayController(BattleUnit a_BattleUnit)
		{
			// Create our view
			m_DisplayView = ViewFactory.CreateView<BattleUnitStatDisplayView>(this);

			// Start with some init values
			m_DisplayView.Initialize(a_BattleUnit.PortraitImagePath, a_BattleUnit.Faction.FactionInfo.FactionColor);
		}
		#endregion

		#region Public Methods
		public void SetPosition(Vector2 a_ScreenPosition)
		{
			m_DisplayView.SetPosition(a_ScreenPosition);
		}

		/// <summary>
		/// Refreshes every indicator from the unit's current statistics; called repeatedly, so only
		/// the order icon is cached between calls. a_TurnQueuePosition is passed through to the
		/// view unchanged.
		/// </summary>
		public void UpdateData(BattleUnit a_BattleUnit, int a_TurnQueuePosition)
		{
			// Update health stats
			float healthPercentage = a_BattleUnit.Statistics.GetCurrentHealth() / a_BattleUnit.Statistics.GetMaxHealth();

			// Update mana stats
			float manaPercentage = a_BattleUnit.Statistics.GetCurrentMana() / a_BattleUnit.Statistics.GetMaxMana();

			// Update turn delay stats
			float turnDelayPercentage = a_BattleUnit.Statistics.GetCurrentTurnDelayPercentage();
			// The raw delay value is shown as the label, while the percentage above drives the
			// bar.
			float turnDelayLabel = a_BattleUnit.Statistics.CurrentTurnDelay;

			// Update the order icon
			OrderHandlerBase orderHandler = a_BattleUnit.OrderManager.GetCurrentOrder();
			// With no current order the icon is hidden and the cached type reset to -1, so the
			// next order of any type reloads its icon.
			if (orderHandler != null)
			{
				// We only want to update the order icon if the order changes, otherwise
				// we will be reloading it every update interval
				if (m_LastOrderHandlerType != (int)orderHandler.OrderHandlerType)
				{
					// Caching by type means two different orders of the same type in a row keep
					// the first icon, since the path is not compared.
					m_LastOrderHandlerType = (int)orderHandler.OrderHandlerType;

					string iconPath = orderHandler.GetOrderIconPath();

					// Show the icon
					m_DisplayView.SetOrderIcon(iconPath);
					m_DisplayView.ShowOrderIcon();
				}
			}
			else
			{
				// Hide the icon
				m_DisplayView.HideOrderIcon();

				// Have to reset the type
				m_LastOrderHandlerType = -1;
			}

			// Update status effects
			ICollection<EStatusEffectType> statusEffects = a_BattleUnit.Statistics.GetActiveStatusEffects();
			// The effect array is rebuilt in full on every call, in the collection's enumeration
			// order, so the view always receives the complete current set.
			if (statusEffects.Count > 0)
			{
				BattleUnitStatistics battleUnitStats = a_BattleUnit.Statistics;

				// Show the status effect widget
				m_DisplayView.ShowStatusEffectIcon();

				// Send the stats to the view
				StatusEffectWidget.Effect[] effectDisplayData = new StatusEffectWidget.Effect[statusEffects.Count];
				// The array is sized from Count before enumerating, so the collection must not
				// change while this loop runs.
				int index = 0;
				foreach (EStatusEffectType effect in statusEffects)
				{
					effectDisplayData[index] = new StatusEffectWidget.Effect(battleUnitStats.GetStatusEffectIcon(effect), battleUnitStats.GetStatusEffectProgress(effect));
					++index;
				}

				m_DisplayView.UpdateStatusEffects(effectDisplayData);
			}
			else
			{
				// Hide the widget
				m_DisplayView.HideStatusEffectIcon();

				// Clear our stats
				m_ActiveStatusEffects.Clear();
			}

			// Update the display
			m_DisplayView.UpdateData(healthPercentage, manaPercentage, turnDelayPercentage, turnDelayLabel, a_TurnQueuePosition);
		}

		/// <summary>
		/// Looks up the icon path from static effect data rather than from the unit's statistics.
		/// </summary>
		private string GetStatusEffectIconPath(EStatusEffectType a_StatusEffect)
		{
			StaticData.StatusEffectData data = Singleton<StatusEffectDataManager>.GetInstance().GetDataForEffect(a_StatusEffect);
			return data.EffectIconPath;
		}
		#endregion

		#region Private Classes
		/// <summary>
		/// Pairs an effect type with the id of its icon in the view.
		/// </summary>
		private class StatusEffectEntry
		{
			public StatusEffectEntry(EStatusEffectType a_EffectType, int a_ViewIconID)
			{
				EffectType = a_EffectType;
				ViewIconID = a_ViewIconID;
			}

			public EStatusEffectType EffectType { get; private set; }
			public int ViewIconID { get; private set; }
		}
		#endregion
	}
}
