/*
 * Runs the menu shown during play: a list of four options built from the IngameMenuWidget layout,
 * each running a caller-supplied callback when chosen. While the view exists it holds exclusive
 * input through the active UI context. Both Cancel and the key that opens the menu run the
 * return-to-game callback. Initialize must run before any cancel input, because that callback is
 * stored only there.
 */
using DalreDex.Core;
using DalreDex.InputSystem;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Widget;

namespace DalreDex.UserInterface.View
{
    public class IngameMenuView : UserInterfaceViewBase
    {
        private static readonly HashCode OPTIONS_LIST_NAME = new HashCode("OptionsList");

        private UIElementList m_OptionsList;
        /// <summary>
        /// Kept apart from the list entry so that OnCancel can run the same action as the first
        /// option.
        /// </summary>
        private OptionSelectedCallback m_ReturnToGameCallback;

        public IngameMenuView() : base()
        {
            CreateFromStaticData("IngameMenuWidget", SubstitutionList.Empty);
        }

        protected override void OnWidgetInitialized()
        {
            base.OnWidgetInitialized();

            // OpenIngameMenu is also bound here, so pressing the opening key again leaves the menu
            // the same way Cancel does.
            RegisterInputEventHandler<UIInputEvent>(
                new UIEventHandler.InputEventHandler(
                    EInputEvent.Cancel,
                    _Event =>
                    {
                        OnCancel(_Event);
                    }),
                new UIEventHandler.InputEventHandler(
                    EInputEvent.OpenIngameMenu,
                    _Event =>
                    {
                        OnCancel(_Event);
                    }));

            m_OptionsList = GetChildByName<UIElementList>(OPTIONS_LIST_NAME, true);

            // Released again in OnDestroy. Each call goes through whichever context is active at
            // the time it runs.
            MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.RequestExclusiveInputEvents(this);
        }
        
        public void Initialize(
            OptionSelectedCallback a_ReturnToGameCallback,
            OptionSelectedCallback a_LoadGameCallback,
            OptionSelectedCallback a_SaveGameCallback,
            OptionSelectedCallback a_QuitToMainMenuCallback)
        {
            m_ReturnToGameCallback = a_ReturnToGameCallback;

            // Options are added in this order, so return-to-game is the first entry.
            AddOption(new TextLabel(ELabelID.Menu_ReturnToGame), a_ReturnToGameCallback);
            AddOption(new TextLabel(ELabelID.Menu_LoadGame), a_LoadGameCallback);
            AddOption(new TextLabel(ELabelID.Menu_SaveGame), a_SaveGameCallback);
            AddOption(new TextLabel(ELabelID.Menu_QuitToMainMenu), a_QuitToMainMenuCallback);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.ReleaseExclusiveInputEvents(this);
        }

        /// <summary>
        /// Fills the OptionLabel argument of the entry template with the given text, then registers
        /// two closures. One highlights the entry while it is selected; the other runs the option's
        /// callback when the entry is activated.
        /// </summary>
        private void AddOption(TextLabel a_Label, OptionSelectedCallback a_SelectedCallback)
        {
            SubstitutionList entrySubstitutions = new SubstitutionList();
            entrySubstitutions.AddArgument(new HashCode("OptionLabel"), a_Label);

            SelectableListEntryWidget textEntryWidget =
                WidgetFactory.CreateWidget<SelectableListEntryWidget>("IngameMenuEntryWidget", entrySubstitutions);

            m_OptionsList.AddToList(
                textEntryWidget,
                _Selected =>
                {
                    textEntryWidget.Highlight(_Selected);
                },
                () =>
                {
                    a_SelectedCallback();
                });
        }

        private void OnCancel(UIInputEvent a_Event)
        {
            m_ReturnToGameCallback();
            a_Event.EventIsHandled = true;
        }

        public delegate void OptionSelectedCallback();
    }
}
