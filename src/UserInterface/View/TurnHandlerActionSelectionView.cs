/*
 * Shows a list of turn actions and runs the one the player confirms. AddAction builds an entry
 * widget and appends it to the selector list with a selection callback. It also records an
 * ActionEntry in m_ActionList, so both lists share the same indices. A Confirm input, or a click
 * that lands on a list element, calls ActionSelected. That method reads the list's selected index
 * and invokes that entry's action only when the entry was added as available.
 */
namespace DalreDex.UserInterface.View {
    using UnityEngine;

    using Events;
    using Localization;
    using Core;
    using DalreDex.Core;
    using Widget;
    using UIElement;
    using InputSystem;
    using System;
    using System.Collections.Generic;

    public class TurnHandlerActionSelectionView : UserInterfaceViewBase {
        public TurnHandlerActionSelectionView() {
            CreateFromStaticData("TurnHandlerActionSelectionWidget", Core.SubstitutionList.Empty);
        }

        private static readonly HashCode ms_OptionsListElementName = new HashCode("OptionsList");

        protected override void OnWidgetInitialized() {
            // The input and pointer handlers are registered on the options list itself, so Confirm
            // and Click events reach OnActionSelected and OnActionClicked through it.
            m_SelectorList                 = GetChildByName<UIElementList>(ms_OptionsListElementName, true);
            m_SelectorList.SetPositionChangeTween(UIElementList.MoveTweenLinear, 0.5f);
            m_SelectorList.RegisterInputEventHandler<UIInputEvent>(new UIEventHandler.InputEventHandler(EInputEvent.Confirm, OnActionSelected));
            m_SelectorList.RegisterPointerEventHandler(new UIEventHandler.PointerEventHandler(EUIPointerEvent.Click, OnActionClicked));
        }

        public void AddAction(ELabelID a_TextLabel, Action a_SelectedAction, string a_ActionIcon, Action<bool> a_ActivationAction, bool a_IsAvailable, string a_CostLabel) {
            ActionEntry newEntry = new ActionEntry();
            
            newEntry.m_UIWidget        = CreateActionEntryWidget(a_TextLabel, a_ActionIcon, a_IsAvailable, a_CostLabel);
            newEntry.m_SelectedAction  = a_SelectedAction;
            newEntry.m_IsAvailable     = a_IsAvailable;

            // The callback gets true when this entry gains selection and false when it loses it;
            // it runs the optional activation callback first, then sets the entry's highlight to
            // match.
            m_SelectorList.AddToList(newEntry.m_UIWidget, delegate (bool a_Selected) {
                if(a_ActivationAction != null) {
                    a_ActivationAction(a_Selected);
                }
                newEntry.m_UIWidget.Highlight(a_Selected);
            });
            // Appended right after AddToList so index i in m_ActionList matches element i in the
            // selector list, which ActionSelected relies on when it maps the selected index to an
            // entry.
            m_ActionList.Add(newEntry);
        }

        private TurnHandlerActionSelectionEntryWidget CreateActionEntryWidget(ELabelID a_TextLabel, string a_ActionIcon, bool a_IsAvailable, string a_CostLabel) {
            var widget = new TurnHandlerActionSelectionEntryWidget(a_TextLabel, a_ActionIcon, a_IsAvailable, a_CostLabel);
            return widget;
        }

        private void OnActionSelected (UIInputEvent a_Event) {
            ActionSelected();
            // Confirm is marked handled even when the selected entry is unavailable and no action
            // runs.
            a_Event.EventIsHandled = true;
        }

        private void OnActionClicked (UIPointerEvent a_Event) {
            // A click outside every list element is ignored and left unhandled for other handlers.
            if (m_SelectorList.HasElementAtScreenPosition(a_Event.PointerPosition)) {
                ActionSelected();
                a_Event.EventIsHandled = true;
            }
        }

        private void ActionSelected () {
            int selectedEntryIndex = m_SelectorList.GetSelectedIndex();
            var selectedEntry      = m_ActionList[selectedEntryIndex];

            // Unavailable entries can still be selected and highlighted; confirming them does
            // nothing.
            if (selectedEntry.m_IsAvailable) {
                selectedEntry.m_SelectedAction();
            }
        }
        private class ActionEntry {
            public TurnHandlerActionSelectionEntryWidget    m_UIWidget;
            public Action                                   m_SelectedAction;
            public bool                                     m_IsAvailable;
        }
        private UIElementList                   m_SelectorList;
        private List<ActionEntry>               m_ActionList = new List<ActionEntry>();
    }
}
