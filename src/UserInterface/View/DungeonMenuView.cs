/*
 * Builds the in-dungeon menu as a two-cell grid. Column 0 holds a party member selector, and
 * column 1 holds one swappable menu widget: either the utility ability selector or the statistics
 * panel. Left/Cancel and Right/Confirm move focus between the two cells, and each cell's selection
 * callback turns input on only for the focused widget. Close and tab-change requests go to a
 * DungeonMenuController, while SetSelectedMenu and the Register/Set methods mostly pass data to
 * the three widgets. While attached, the view holds exclusive input and is pumped every frame,
 * running an optional update callback.
 */
using System;
using DalreDex.Core;
using DalreDex.InputSystem;
using DalreDex.Localization;
using DalreDex.StaticData;
using DalreDex.Statistics;
using DalreDex.UserInterface.Controller;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.Widget;
using UnityEngine;

namespace DalreDex.UserInterface.View
{
    public class DungeonMenuView : UserInterfaceViewBase, IUpdateable
    {
        /// <summary>
        /// Starts at default(EDungeonMenu). ActivateMenu treats that value as "no menu placed yet",
        /// so the first SetSelectedMenu call does not remove a grid cell.
        /// </summary>
        private EDungeonMenu m_CurrentActiveMenu;
        /// <summary>
        /// Grid cell (column 1, row 0) holding whichever menu widget is active. ActivateMenu
        /// removes and re-adds at this same cell.
        /// </summary>
        private static readonly IVector2 m_SelectedMenuGridPos = new IVector2(1, 0);
             
        private GridController m_GridController = new GridController();
        private DungeonMenuPartySelectionWidget m_PartySelector = new DungeonMenuPartySelectionWidget();
        private DungeonMenuStatisticsWidget m_StatisticsMenu = new DungeonMenuStatisticsWidget();
        private DungeonMenuUtilityAbilitySelectionWidget m_AbilitySelector = new DungeonMenuUtilityAbilitySelectionWidget();
        
        /// <summary>
        /// Optional per-frame hook set through SetUpdateCallback. While it is null, Update does
        /// nothing.
        /// </summary>
        private Action m_UpdateCallback;

        /// <summary>
        /// The exclusive input request and update pump registration made here are paired with the
        /// releases in OnDestroy. Changing one side without the other leaves the view blocking
        /// input or being pumped after destruction.
        /// </summary>
        protected override void OnAddedToUIGraph()
        {
            SetupGridController();

            RegisterInputEventHandler<UIInputEvent>(
                new UIEventHandler.InputEventHandler(
                    EInputEvent.Cancel,
                    _Event => CloseDungeonMenu(_Event)),
                new UIEventHandler.InputEventHandler(
                    EInputEvent.MenuTabLeft,
                    OnChangeDungeonMenu),
                new UIEventHandler.InputEventHandler(
                    EInputEvent.MenuTabRight,
                    OnChangeDungeonMenu));

            Align = EAnchorAlign.CenterCenter;
            AutoSize = true;

            // Both column-1 widgets get the same 200 offset because only one of them is in the
            // grid at a time. The ability selector starts with input off, and its grid callback
            // turns input on only when its cell gains focus.
            m_AbilitySelector.LocalPosition.OffsetX = 200.0f;
            m_AbilitySelector.EventHandlingEnabled = false;
            
            m_StatisticsMenu.LocalPosition.OffsetX = 200.0f;
                        
            Context.RequestExclusiveInputEvents(this);
            Context.UpdatePump.AddToUpdate(this);
        }

        /// <summary>
        /// Called by the update pump each frame once OnAddedToUIGraph has registered the view.
        /// </summary>
        public void Update(float a_DeltaTime)
        {
            if(m_UpdateCallback != null)
                m_UpdateCallback();
        }

        protected override void OnDestroy()
        {
            Context.ReleaseExclusiveInputEvents(this);
            Context.UpdatePump.RemoveFromUpdate(this);
        }

        /// <summary>
        /// Puts the party selector at (0,0): when focused it takes input and draws white, when
        /// unfocused it takes no input and draws gray. Confirm and Right both move focus right to
        /// the menu widget, and Cancel and Left move it back. Click and alt-click do the same for
        /// pointer input.
        /// </summary>
        private void SetupGridController()
        {
            m_GridController.AddToGrid(
                0, 0, 
                m_PartySelector, 
                _Selected =>
                {
                    m_PartySelector.EventHandlingEnabled = _Selected;
                    m_PartySelector.BlendColor = _Selected ? Color.white : Color.gray;
                });

            m_GridController.RegisterInputEventHandler<UIInputEvent>(
                new UIEventHandler.InputEventHandler(
                    EInputEvent.Confirm, 
                    m_GridController.SelectRight),
                new UIEventHandler.InputEventHandler(
                    EInputEvent.Right, 
                    m_GridController.SelectRight),
                new UIEventHandler.InputEventHandler(
                    EInputEvent.Cancel, 
                    m_GridController.SelectLeft),
                new UIEventHandler.InputEventHandler(
                    EInputEvent.Left, 
                    m_GridController.SelectLeft));

            m_GridController.RegisterPointerEventHandler(
                new UIEventHandler.PointerEventHandler(
                    EUIPointerEvent.Click, 
                    m_GridController.SelectRight),
                new UIEventHandler.PointerEventHandler(
                    EUIPointerEvent.AltClick, 
                    m_GridController.SelectLeft));

            m_GridController.AutoSize = true;

            AddChild(m_GridController);
        }

        /// <summary>
        /// Bound to Cancel at the view level, while the grid also binds Cancel to SelectLeft. The
        /// event is marked handled once the controller has been asked to close the menu.
        /// </summary>
        private void CloseDungeonMenu(UIInputEvent a_Event)
        {
            GetController<DungeonMenuController>().CloseMenu();
            a_Event.EventIsHandled = true;
        }

        /// <summary>
        /// Both tab directions call the same controller method, and this code passes no direction.
        /// Unlike CloseDungeonMenu, this handler does not mark the event handled.
        /// </summary>
        private void OnChangeDungeonMenu(UIInputEvent a_Event)
        {
            GetController<DungeonMenuController>().OnChangeMenu();
        }

        /// <summary>
        /// Asking for the menu already shown fails the assertion. The field is updated only after
        /// ActivateMenu, which needs the old value to decide whether cell (1,0) must be cleared.
        /// Focus then returns to the party selector at (0,0).
        /// </summary>
        public void SetSelectedMenu(EDungeonMenu a_Menu)
        {
            Assert.Check(a_Menu != m_CurrentActiveMenu, "Could not set active menu to the currently active menu");

            ActivateMenu(m_CurrentActiveMenu, a_Menu);
            m_CurrentActiveMenu = a_Menu;

            m_GridController.SelectAt(new IVector2(0, 0));
        }

        /// <summary>
        /// Example: going from Ability to Statistics removes the ability selector from (1,0) and
        /// adds the statistics widget there, while going from the default value removes nothing.
        /// The statistics callback toggles input only, so that widget is never tinted gray. Any
        /// other menu value fails the assertion and leaves the cell empty.
        /// </summary>
        private void ActivateMenu(EDungeonMenu a_OldMenu, EDungeonMenu a_NewMenu)
        {
            if (a_OldMenu != default(EDungeonMenu))
            {
                m_GridController.RemoveFromGrid(m_SelectedMenuGridPos.x, m_SelectedMenuGridPos.y);                
            }

            switch (a_NewMenu)
            {
                case EDungeonMenu.Ability:

                    m_GridController.AddToGrid(
                        m_SelectedMenuGridPos.x, m_SelectedMenuGridPos.y, 
                        m_AbilitySelector, 
                        _Selected =>
                        {
                            m_AbilitySelector.EventHandlingEnabled = _Selected;
                            m_AbilitySelector.BlendColor = _Selected ? Color.white : Color.gray;
                        });
                    break;

                case EDungeonMenu.Statistics:

                    m_GridController.AddToGrid(
                        m_SelectedMenuGridPos.x, m_SelectedMenuGridPos.y,
                        m_StatisticsMenu,
                        _Selected =>
                        {
                            m_StatisticsMenu.EventHandlingEnabled = _Selected;
                        });
                    break;

                default:
                    {
                        Assert.Fail("Unknown dungeon menu " + a_NewMenu);
                        break;
                    }
            }
        }

        /// <summary>
        /// This and the following public methods pass data and callbacks to the matching widget
        /// unchanged. The widget fields are created with the view, so these calls can come before a
        /// widget is placed in the grid.
        /// </summary>
        public void RegisterPartyMember(TextLabel a_PartyMemberName, EPartyMemberID a_PartyMemberId)
        {
            m_PartySelector.RegisterPartyMember(a_PartyMemberName, a_PartyMemberId);
        }

        public void SetSelectedPartyMemberChangedCallback(Action<EPartyMemberID> a_Callback)
        {
            m_PartySelector.SetSelectedPartyMemberChangedCallback(a_Callback);
        }

        public void ClearAbilityList()
        {
            m_AbilitySelector.ClearAbilityList();
        }

        public void RegisterAbility(
            TextLabel a_AbilityName, 
            EUtilityAbilityID a_AbilityID,
            string a_AbilityIconPath,
            float a_AbilityCost,
            TextLabel a_AbilityDescription, 
            bool a_IsAvailable)
        {
            m_AbilitySelector.RegisterAbility(
                a_AbilityName, 
                a_AbilityID, 
                a_AbilityIconPath,
                a_AbilityCost,
                a_AbilityDescription, 
                a_IsAvailable);
        }

        public void SetAbilityAvailable(EUtilityAbilityID a_AbilityID, bool a_IsAvailable)
        {
            m_AbilitySelector.SetAbilityAvailable(a_AbilityID, a_IsAvailable);
        }

        /// <summary>
        /// Replaces any earlier callback. Passing null stops the per-frame work.
        /// </summary>
        public void SetUpdateCallback(Action a_UpdateCallback)
        {
            m_UpdateCallback = a_UpdateCallback;
        }

        public void SetAbilityMenuCallbacks(
            Action<EUtilityAbilityID> a_AbilitySelectedCallback,
            DungeonMenuUtilityAbilitySelectionWidget.ChangeQuickbarCallback a_QuickbarChangedCallback)
        {
            m_AbilitySelector.SetAbilitySelectedCallback(a_AbilitySelectedCallback);
            m_AbilitySelector.SetChangeQuickbarCallback(a_QuickbarChangedCallback);
        }

        public void SetStatisticsMenuData(UnitStatistics a_Statistics)
        {
            m_StatisticsMenu.SetData(a_Statistics);
        }

        public void UpdateSelectorStatistics(
            EPartyMemberID a_PartyMember,
            float a_CurrentHealth, float a_MaximumHealth,
            float a_CurrentMana, float a_MaximumMana)
        {
            m_PartySelector.UpdateStatistics(a_PartyMember, a_CurrentHealth, a_MaximumHealth, a_CurrentMana, a_MaximumMana);
        }
    }
}
