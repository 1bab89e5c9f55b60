/*
 * Lists party members in the dungeon menu, shows each one's health and mana, and reports which
 * member is selected. RegisterPartyMember creates an entry widget from static data and adds it to
 * the list element with a selection callback. It also stores the widget with the member's ID in
 * m_PartyMemberList. When an entry becomes selected, its ID goes to the callback set through
 * SetSelectedPartyMemberChangedCallback. UpdateStatistics finds an entry by ID and rewrites its
 * labels and bars.
 */
namespace DalreDex.UserInterface.Widget {
    using UIElement;
    using Localization;
    using Core;
    using DalreDex.Core;
    using System.Collections.Generic;
    using StaticData;
    using System;

    public class DungeonMenuPartySelectionWidget : UserInterfaceWidgetBase {
        public DungeonMenuPartySelectionWidget() {
            CreateFromStaticData("DungeonMenuPartySelectionWidget", SubstitutionList.Empty);
        }

        private static readonly HashCode PARTY_MEMBER_LIST_ELEMENT_NAME  = new HashCode("PartyMemberList");
        private static readonly HashCode ENTRY_HEALTH_LABEL_NAME        = new HashCode("HealthLabel");
        private static readonly HashCode ENTRY_HEALTH_BAR_NAME          = new HashCode("HealthBar");
        private static readonly HashCode ENTRY_MANA_LABEL_NAME          = new HashCode("ManaLabel");
        private static readonly HashCode ENTRY_MANA_BAR_NAME            = new HashCode("ManaBar");

        protected override void OnWidgetLayoutDataLoaded() {
            // RegisterPartyMember needs this list element, so members can be registered only after
            // the layout data is loaded.
            m_PartyMemberListElement = GetChildByName<UIElementList>(PARTY_MEMBER_LIST_ELEMENT_NAME, true);
        }

        public void RegisterPartyMember(TextLabel a_PartyMemberName, EPartyMemberID a_PartyMemberId) {
            MemberEntry newEntry = new MemberEntry();
            newEntry.m_MemberInternalID = a_PartyMemberId;
            newEntry.m_UIWidget = CreatePartyMemberEntryWidget(a_PartyMemberName);

            m_PartyMemberListElement.AddToList(newEntry.m_UIWidget, delegate (bool a_Selected) {
                // The highlight follows both the gain and the loss of selection, but only a gain
                // is reported onward.
                newEntry.m_UIWidget.Highlight(a_Selected);
                if (a_Selected) {
                    OnSelectionChanged(newEntry.m_MemberInternalID);
                }
            });
            m_PartyMemberList.Add(newEntry);
        }

        public void UpdateStatistics (EPartyMemberID a_PartyMember, float a_CurrentHealth, float a_MaximumHealth, float a_CurrentMana, float a_MaximumMana) {
            // Linear search; with duplicate IDs only the first registered entry is updated.
            MemberEntry entry = m_PartyMemberList.Find(delegate (MemberEntry obj) {
                return (obj.m_MemberInternalID == a_PartyMember);
            });

            Assert.Check(entry != null, "Trying to update party member with id " + a_PartyMember + " but no entry was found in the DungeonMenuPartSelectionWidget");

            // The label and bar children are looked up by name on each call rather than cached.
            SetStatisticData(a_CurrentHealth, a_MaximumHealth, ELabelID.Statistic_Health, entry.m_UIWidget.GetChildByName<UIElementLabel>(ENTRY_HEALTH_LABEL_NAME, true), entry.m_UIWidget.GetChildByName<UIElementProgressBar>(ENTRY_HEALTH_BAR_NAME, true));
            SetStatisticData(a_CurrentMana, a_MaximumMana, ELabelID.Statistic_Mana, entry.m_UIWidget.GetChildByName<UIElementLabel>(ENTRY_MANA_LABEL_NAME, true), entry.m_UIWidget.GetChildByName<UIElementProgressBar>(ENTRY_MANA_BAR_NAME, true));
            
        }
        
        /// <summary>
        /// Must be set before any entry gets selected, since OnSelectionChanged asserts that a
        /// callback exists.
        /// </summary>
        public void SetSelectedPartyMemberChangedCallback(Action<EPartyMemberID> a_Callback) {
            m_SelectionChangedCallback = a_Callback;
        }

        private SelectableListEntryWidget CreatePartyMemberEntryWidget(TextLabel a_PartyMemberName) {
            SubstitutionList substitutions = new SubstitutionList();
            // A new TextLabel is built from the passed label's ID for the substitution.
            substitutions.AddArgument(new HashCode("PartyMemberName"), new TextLabel(a_PartyMemberName.LabelID));
            return WidgetFactory.CreateWidget<SelectableListEntryWidget>("DungeonMenuPartySelectionEntryWidget", substitutions);
        }

        private void OnSelectionChanged(EPartyMemberID a_NewSelectedPartyMember) {
            Assert.Check(m_SelectionChangedCallback != null, "Selection changed callback is not set");
            m_SelectionChangedCallback(a_NewSelectedPartyMember);
        }

        private void SetStatisticData(float a_Current, float a_Maximum, ELabelID a_Prefix, UIElementLabel a_Label, UIElementProgressBar a_ProgressBar) {
            string statisticsString = UserInterfaceUtility.FormatStatisticText(a_Current, a_Maximum);

            // The statistic name is localized on every call and joined as "name: value", i.e. the
            // localized name followed by the formatted current and maximum.
            string prefix = LocalizationTextManager.GetInstance().GetLocalizedText(new TextLabel(a_Prefix));
            string labelText = string.Format("{0}: {1}", prefix, statisticsString);

            a_Label.SetLabel(new LocalizedText(labelText));
            // Fill ratio, e.g. 30 of 50 gives 0.6.
            a_ProgressBar.SetProgressUnit(a_Current / a_Maximum);
        }

        private class MemberEntry {
            public EPartyMemberID       m_MemberInternalID;
            public SelectableListEntryWidget    m_UIWidget;
        }

        private UIElementList                   m_PartyMemberListElement;
        private Action<EPartyMemberID>          m_SelectionChangedCallback;
        /// <summary>
        /// Kept in registration order, matching the order in which entries were added to the list
        /// element.
        /// </summary>
        private List<MemberEntry>               m_PartyMemberList = new List<MemberEntry>();
    }
}
