/*
 * Shows a unit's level, XP, health, mana, attack, defense and agility as rows of a list.
 * OnWidgetInitialized builds one StatisticEntryWidget per statistic and adds them in a fixed
 * order. SetData then pushes a UnitStatistics snapshot into those rows. Health and mana show
 * current and maximum values and the others show a single value, with each row toggling its
 * separator and maximum labels to match.
 */
namespace DalreDex.UserInterface.Widget {
    using UIElement;
    using Localization;
    using Core;
    using DalreDex.Core;
    using StaticData;
    using Statistics;

    public class DungeonMenuStatisticsWidget : UserInterfaceWidgetBase {
        public DungeonMenuStatisticsWidget() {
            CreateFromStaticData("DungeonMenuStatisticsWidget", SubstitutionList.Empty);
        }

        private static readonly HashCode STATISTIC_LIST_NAME = new HashCode("StatisticsList");
        
        protected override void OnWidgetInitialized() {
            base.OnWidgetInitialized();

            m_StatisticsList = GetChildByName<UIElementList>(STATISTIC_LIST_NAME, true);
            // With event handling off on this list, the rows change only through SetData.
            m_StatisticsList.EventHandlingEnabled = false;

            m_LevelStatistic = new StatisticEntryWidget(ELabelID.Statistic_Level);
            m_XPStatistic = new StatisticEntryWidget(ELabelID.Statistic_XP);
            m_HealthStatistic = new StatisticEntryWidget(ELabelID.Statistic_Health);
            m_ManaStatistic = new StatisticEntryWidget(ELabelID.Statistic_Mana);
            m_AttackStatistic = new StatisticEntryWidget(ELabelID.Statistic_Attack);
            m_DefenseStatistic = new StatisticEntryWidget(ELabelID.Statistic_Defense);
            m_AgilityStatistic = new StatisticEntryWidget(ELabelID.Statistic_Agility);

            // The adding order fixes the row order: level, XP, health, mana, attack, defense,
            // agility.
            m_StatisticsList.AddToList(m_LevelStatistic);
            m_StatisticsList.AddToList(m_XPStatistic);
            m_StatisticsList.AddToList(m_HealthStatistic);
            m_StatisticsList.AddToList(m_ManaStatistic);
            m_StatisticsList.AddToList(m_AttackStatistic);
            m_StatisticsList.AddToList(m_DefenseStatistic);
            m_StatisticsList.AddToList(m_AgilityStatistic);
        }

        /// <summary>
        /// Requires OnWidgetInitialized to have run, since the row widgets are created there.
        /// </summary>
        public void SetData(UnitStatistics a_Statistics) {
            m_LevelStatistic.SetValue(a_Statistics.CurrentLevel);
            m_XPStatistic.SetValue(a_Statistics.CurrentXP);
            // Health and mana use the two-value overload, which also shows the separator and
            // maximum labels.
            m_HealthStatistic.SetValue(a_Statistics.GetCurrentHealth(), a_Statistics.GetMaxHealth());
            m_ManaStatistic.SetValue(a_Statistics.GetCurrentMana(), a_Statistics.GetMaxMana());
            m_AttackStatistic.SetValue(a_Statistics.GetAttack());
            m_DefenseStatistic.SetValue(a_Statistics.GetDefense());
            m_AgilityStatistic.SetValue(a_Statistics.GetAgility());
        }

        /// <summary>
        /// One labelled row: the name comes from the label ID substituted into the
        /// DungeonMenuStatisticEntryWidget layout, and the value labels are found once that layout
        /// loads.
        /// </summary>
        private class StatisticEntryWidget : UserInterfaceWidgetBase {
            public StatisticEntryWidget(ELabelID a_StatisticNameLabel) {
                SubstitutionList substitutions = new SubstitutionList();

                substitutions.AddArgument(new HashCode("StatisticNameLabel"), new TextLabel(a_StatisticNameLabel) );

                CreateFromStaticData("DungeonMenuStatisticEntryWidget", substitutions);
            }

            private static readonly HashCode CURRENT_VALUE_LABEL_NAME   = new HashCode("StatisticCurrentValue");
            private static readonly HashCode SEPARATOR_LABEL_NAME       = new HashCode("StatisticValueSeparator");
            private static readonly HashCode MAX_VALUE_LABEL_NAME       = new HashCode("StatisticMaxValue");

            protected override void OnWidgetLayoutDataLoaded() {
                base.OnWidgetLayoutDataLoaded();

                m_CurrentValueLabel = GetChildByName<UIElementLabel>(CURRENT_VALUE_LABEL_NAME, true);
                m_SeparatorLabel    = GetChildByName<UIElementLabel>(SEPARATOR_LABEL_NAME, true);
                m_MaxValueLabel     = GetChildByName<UIElementLabel>(MAX_VALUE_LABEL_NAME, true);
            }

            /// <summary>
            /// Shows both value labels and the separator. N0 rounds to a whole number with the
            /// current culture's group separators, e.g. 1234.4 becomes 1,234 under en-US.
            /// </summary>
            public void SetValue(float a_Current, float a_Max) {
                m_SeparatorLabel.Visible    = true;
                m_MaxValueLabel.Visible     = true;
                m_CurrentValueLabel.SetLabel(new LocalizedText(a_Current.ToString("N0")));
                m_MaxValueLabel.SetLabel(new LocalizedText(a_Max.ToString("N0")));

            }

            /// <summary>
            /// Hides the separator and maximum labels, so a row can switch between overloads with
            /// no extra reset; the maximum label keeps its old text while hidden.
            /// </summary>
            public void SetValue(float a_Value) {
                m_SeparatorLabel.Visible    = false;
                m_MaxValueLabel.Visible     = false;
                m_CurrentValueLabel.SetLabel(new LocalizedText(a_Value.ToString("N0")));
            }

            /// <summary>
            /// Fields without modifiers are private; they stay null until OnWidgetLayoutDataLoaded
            /// runs.
            /// </summary>
            UIElementLabel m_CurrentValueLabel;
            UIElementLabel m_SeparatorLabel;
            UIElementLabel m_MaxValueLabel;
        }

        UIElementList m_StatisticsList;

        /// <summary>
        /// One row per statistic, created in OnWidgetInitialized.
        /// </summary>
        StatisticEntryWidget m_LevelStatistic;
        StatisticEntryWidget m_XPStatistic;
        StatisticEntryWidget m_HealthStatistic;
        StatisticEntryWidget m_ManaStatistic;
        StatisticEntryWidget m_AttackStatistic;
        StatisticEntryWidget m_DefenseStatistic;
        StatisticEntryWidget m_AgilityStatistic;
    }
}
