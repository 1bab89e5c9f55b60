/*
 * Presents a list of party members, each showing health and mana as a label and a progress bar,
 * and reports which member was chosen. RegisterPartyMember builds one entry per member and tracks
 * the focused member's ID through the list's selection callback. Confirm or click passes that ID
 * to the PartyMemberSelectionController; Cancel or alt-click reports a cancel. The list is found
 * only after layout data loads, so registration must come after that.
 */
using System;
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Widget;

namespace DalreDex.UserInterface.View
{
    public class PartyMemberSelectionView : UserInterfaceViewBase
    {
        private const string PARTY_MEMBER_NAME_LIST = "PartyMemberList";
        private const string ENTRY_HEALTH_LABEL_NAME = "HealthLabel";
        private const string ENTRY_HEALTH_BAR_NAME = "HealthBar";
        private const string ENTRY_MANA_LABEL_NAME = "ManaLabel";
        private const string ENTRY_MANA_BAR_NAME = "ManaBar";

        private UIElementList m_PartyMemberList;

        /// <summary>
        /// ID of the focused entry. It holds the first registered member's ID until focus changes,
        /// and it carries no meaning while the list is empty.
        /// </summary>
        private int m_SelectedPartyMemberId;

        public PartyMemberSelectionView() : base()
        {
            CreateFromStaticData("PartyMemberSelectionWidget", SubstitutionList.Empty);
        }

        protected override void OnWidgetInitialized()
        {
            base.OnWidgetInitialized();

            RegisterInputEventHandler<UIInputEvent>(
                new UIEventHandler.InputEventHandler(
                    InputSystem.EInputEvent.Confirm,
                    OnConfirmPressed),
                new UIEventHandler.InputEventHandler(
                    InputSystem.EInputEvent.Cancel,
                    OnCancelPressed));

            RegisterPointerEventHandler(
                new UIEventHandler.PointerEventHandler(
                    EUIPointerEvent.Click,
                    OnConfirmPressed),
                new UIEventHandler.PointerEventHandler(
                    EUIPointerEvent.AltClick,
                    OnCancelPressed));
        }

        protected override void OnWidgetLayoutDataLoaded()
        {
            base.OnWidgetLayoutDataLoaded();

            m_PartyMemberList = GetChildByName<UIElementList>(PARTY_MEMBER_NAME_LIST, true);
        }

        public void RegisterPartyMember(int a_PartyMemberID, ELabelID a_PartyMemberName,
            float a_CurrentHealth, float a_MaxHealth,
            float a_CurrentMana, float a_MaxMana)
        {
            SelectableListEntryWidget entryWidget = CreateEntryWidget(a_PartyMemberName);

            // Child names are looked up inside each entry's own layout, so every entry fills its
            // own health and mana label and bar.
            SetStatisticData(
                a_CurrentHealth,
                a_MaxHealth,
                ELabelID.Statistic_Health,
                entryWidget.GetChildByName<UIElementLabel>(ENTRY_HEALTH_LABEL_NAME, true),
                entryWidget.GetChildByName<UIElementProgressBar>(ENTRY_HEALTH_BAR_NAME, true));

            SetStatisticData(
                a_CurrentMana,
                a_MaxMana,
                ELabelID.Statistic_Mana,
                entryWidget.GetChildByName<UIElementLabel>(ENTRY_MANA_LABEL_NAME, true),
                entryWidget.GetChildByName<UIElementProgressBar>(ENTRY_MANA_BAR_NAME, true));

            // Checked before AddToList, so a count of zero means this is the first member. That
            // member becomes the default choice in case no selection callback fires before
            // Confirm.
            if (m_PartyMemberList.GetListCount() == 0)
            {
                m_SelectedPartyMemberId = a_PartyMemberID;
            }

            // The callback updates the tracked ID whenever this entry gains focus. Losing focus
            // only removes the highlight.
            m_PartyMemberList.AddToList(entryWidget, _Selected =>
            {
                entryWidget.Highlight(_Selected);

                if (_Selected)
                {
                    m_SelectedPartyMemberId = a_PartyMemberID;
                }
            });
        }

        private SelectableListEntryWidget CreateEntryWidget(ELabelID a_PartyMemberName)
        {
            SubstitutionList substitutions = new SubstitutionList();
            substitutions.AddArgument(new HashCode("PartyMemberName"), new TextLabel(a_PartyMemberName));

            SelectableListEntryWidget entry =
                WidgetFactory.CreateWidget<SelectableListEntryWidget>("PartyMemberSelectionEntryWidget",
                substitutions);

            return entry;
        }

        /// <summary>
        /// The label text is the localized prefix, a colon, then the formatted current and maximum
        /// values; the bar gets their ratio. Example: current 30 and maximum 40 give a progress
        /// unit of 0.75.
        /// </summary>
        private void SetStatisticData(
            float a_Current,
            float a_Maximum,
            ELabelID a_Prefix,
            UIElementLabel a_Label,
            UIElementProgressBar a_ProgressBar)
        {
            string statisticsString = UserInterfaceUtility.FormatStatisticText(a_Current, a_Maximum);
            string prefix = MonoSingleton<LocalizationTextManager>.GetInstance().GetLocalizedText(new TextLabel(a_Prefix));

            string result = String.Format("{0}: {1}", prefix, statisticsString);

            a_Label.SetLabel(new LocalizedText(result));
            a_ProgressBar.SetProgressUnit(a_Current / a_Maximum);
        }

        /// <summary>
        /// With no entries there is nothing to confirm, so the press is ignored. Neither handler
        /// marks the event handled.
        /// </summary>
        private void OnConfirmPressed(UIInputEventBase a_Event)
        {
            if (m_PartyMemberList.GetListCount() > 0)
            {
                GetController<Controller.PartyMemberSelectionController>().OnSelectionConfirmed(m_SelectedPartyMemberId);
            }
        }

        private void OnCancelPressed(UIInputEventBase a_Event)
        {
            GetController<Controller.PartyMemberSelectionController>().OnSelectionCanceled();
        }
    }
}
