/*
 * Shows two quickbar slots for dungeon utility abilities and turns the two quickbar hotkeys into a
 * callback that carries slot index 0 or 1. The constructor loads the layout from static data, and
 * the two icon images are looked up once layout data has loaded. Initialize must supply the
 * callback before any hotkey is pressed. Hotkeys are handled only while the view is shown.
 */
using DalreDex.Core;
using DalreDex.InputSystem;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.UIElement;
using System;

namespace DalreDex.UserInterface.View
{
    public class DungeonUtilityAbilityQuickbarView : UserInterfaceViewBase
    {
        /// <summary>
        /// Name hashes matched against children of the loaded layout to find the two icon images.
        /// </summary>
        private static readonly HashCode QUICKBAR1_ICON_NAME = new HashCode("Quickbar1Icon");
        private static readonly HashCode QUICKBAR2_ICON_NAME = new HashCode("Quickbar2Icon");

        private UIElementImage m_Quickbar1Icon;
        private UIElementImage m_Quickbar2Icon;
        
        private QuickbarSelectedCallback m_QuickbarSelectedCallback;

        public DungeonUtilityAbilityQuickbarView()
        {            
            CreateFromStaticData("DungeonUtilityAbilityQuickbarWidget", SubstitutionList.Empty);
        }

        protected override void OnWidgetInitialized()
        {
            base.OnWidgetInitialized();

            // Each hotkey gets its own closure fixed to a slot index: Quickbar1 maps to 0 and
            // Quickbar2 to 1, matching the cases in SetQuickbarIcon.
            RegisterInputEventHandler<UIInputEvent>(
                new UIEventHandler.InputEventHandler(
                    EInputEvent.DungeonUtilityAbilityQuickbar1,
                    CreateInputEventHandlerForQuickbar(0)),
                new UIEventHandler.InputEventHandler(
                    EInputEvent.DungeonUtilityAbilityQuickbar2,
                    CreateInputEventHandlerForQuickbar(1)));
        }

        protected override void OnWidgetLayoutDataLoaded()
        {
            base.OnWidgetLayoutDataLoaded();

            m_Quickbar1Icon = GetChildByName<UIElementImage>(QUICKBAR1_ICON_NAME, true);
            m_Quickbar2Icon = GetChildByName<UIElementImage>(QUICKBAR2_ICON_NAME, true);
        }

        public void Initialize(QuickbarSelectedCallback a_Callback)
        {
            m_QuickbarSelectedCallback = a_Callback;
        }

        /// <summary>
        /// Slot indices are zero-based: 0 sets the first icon, 1 sets the second, and any other
        /// value fails the assertion and changes nothing. This needs OnWidgetLayoutDataLoaded to
        /// have run first, because that is where the icon fields are assigned.
        /// </summary>
        public void SetQuickbarIcon(int a_QuickbarID, string a_IconPath)
        {
            switch(a_QuickbarID)
            {
                case 0:
                    m_Quickbar1Icon.SetImage(a_IconPath);
                    break;

                case 1:
                    m_Quickbar2Icon.SetImage(a_IconPath);
                    break;

                default:
                    Assert.Fail("Unknown quickbar id " + a_QuickbarID);
                    break;
            }
        }

        /// <summary>
        /// Each closure captures its own index, so both handlers share this code but report
        /// different slots. The event is marked handled after the callback runs.
        /// </summary>
        private Action<UIInputEvent> CreateInputEventHandlerForQuickbar(int a_QuickbarID)
        {
            return (UIInputEvent a_Message) =>
                {
                    Assert.Check(
                        m_QuickbarSelectedCallback != null,
                        "Quickbar selected callback has not been set on the QuickbarView");

                    m_QuickbarSelectedCallback(a_QuickbarID);

                    a_Message.EventIsHandled = true;
                };
        }

        /// <summary>
        /// Input handling follows visibility, so hotkeys are ignored while the quickbar is hidden.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            EventHandlingEnabled = true;
        }

        protected override void OnHide()
        {
            base.OnHide();
            EventHandlingEnabled = false;
        }

        public delegate void QuickbarSelectedCallback(int a_QuickbarID);
    }
}
