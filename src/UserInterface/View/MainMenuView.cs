/*
 * Builds the title-screen menu: new game, load game and quit, each a list entry that runs its
 * callback when chosen. Unlike the in-game menu, it registers no cancel handler and takes no
 * exclusive input.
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
    public class MainMenuView : UserInterfaceViewBase
    {
        private static readonly HashCode OPTIONS_LIST_NAME = new HashCode("OptionsList");

        private UIElementList m_OptionsList;

        public MainMenuView() : base()
        {
            CreateFromStaticData("MainMenuWidget", SubstitutionList.Empty);
        }

        protected override void OnWidgetInitialized()
        {
            base.OnWidgetInitialized();

            // The options list must be found here, before Initialize, because AddOption adds
            // entries to it.
            m_OptionsList = GetChildByName<UIElementList>(OPTIONS_LIST_NAME, true);
        }

        public void Initialize(OnOptionSelected a_StartGameSelected,
            OnOptionSelected a_LoadGameSelected,
            OnOptionSelected a_QuitGameSelected)
        {
            AddOption(new TextLabel(ELabelID.Menu_NewGame), a_StartGameSelected);
            AddOption(new TextLabel(ELabelID.Menu_LoadGame), a_LoadGameSelected);
            AddOption(new TextLabel(ELabelID.Menu_QuitGame), a_QuitGameSelected);
        }

        private void AddOption(TextLabel a_Label, OnOptionSelected a_SelectedCallback)
        {
            SubstitutionList entrySubstitutions = new SubstitutionList();
            entrySubstitutions.AddArgument(new HashCode("OptionLabel"), a_Label);

            // Uses the same entry template as the in-game menu, filled through the OptionLabel
            // argument.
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

        public delegate void OnOptionSelected();
    }
}
