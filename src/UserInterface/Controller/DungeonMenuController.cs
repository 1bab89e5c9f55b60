/*
 * Drives the dungeon menu, which has an Ability page and a Statistics page for one selected party
 * member at a time. Config must follow construction: it stores the party manager, the cast
 * delegate and the quickbar controller, wires the view callbacks, registers a selector entry for
 * each party member and opens the requested page. After that, the view calls back on each update,
 * on a selection change, on an ability pick and on a quickbar assignment. Those handlers read the
 * party manager to refresh health and mana in the selector and to mark abilities available by mana
 * cost. CloseMenu destroys the view and drops the references.
 */
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using DalreDex.Party;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Widget;
using DalreDex.StaticData;
using DalreDex.Dungeon.UtilityAbility;
using DalreDex.Statistics;

namespace DalreDex.UserInterface.Controller
{
    public class DungeonMenuController : UserInterfaceControllerBase
    {
        public delegate bool StartAbilityCastDelegate(EPartyMemberID a_PartyMember, EUtilityAbilityID a_AbilityID);

        #region Private Members

        private StartAbilityCastDelegate m_CastAbilityDelegate;
        private PartyManager m_PartyManager;
        private DungeonMenuView m_DungeonMenuView;
        private DungeonUtilityAbilityQuickbarController m_QuickbarController;
        /// <summary>
        /// Config does not set this. Until the view reports a selection, it holds the value left
        /// from construction or from CloseMenu, and ChangeToMenu reads that member's stats.
        /// </summary>
        private EPartyMemberID m_SelectedPartyMemberID;
        private EDungeonMenu m_ActiveDungeonMenu;

        #endregion

        #region Public Member Functions

        public DungeonMenuController()
        {
            m_DungeonMenuView = ViewFactory.CreateView<DungeonMenuView>(this);
        }

        public void Config(StartAbilityCastDelegate a_CastAbilityFunction, PartyManager a_PartyManager, DungeonUtilityAbilityQuickbarController a_QuickbarController, EDungeonMenu a_Menu)
        {
            m_QuickbarController = a_QuickbarController;
            m_CastAbilityDelegate = a_CastAbilityFunction;
            m_PartyManager = a_PartyManager;
            m_ActiveDungeonMenu = a_Menu;

            // The party manager and delegates are stored above before these callbacks are wired
            // and before ChangeToMenu runs, because both read them.
            m_DungeonMenuView.SetUpdateCallback(OnUpdate);
            m_DungeonMenuView.SetSelectedPartyMemberChangedCallback(OnSelectedPartyMemberChanged);
            m_DungeonMenuView.SetAbilityMenuCallbacks(OnAbilitySelected, OnQuickbarChangedCallback);

            // Add our party member buttons
            for (int partyIndex = 0; partyIndex < a_PartyManager.GetPartyMemberCount(); ++partyIndex)
            {
                // Get our party member
                PartyMember member = m_PartyManager.GetPartyMemberByIndex(partyIndex);

                // Register with the view
                m_DungeonMenuView.RegisterPartyMember(member.NameLabel, member.PartyMemberID);
            }

            UpdateAllStatisticsInSelector();
            // Opens the page for whichever member m_SelectedPartyMemberID currently names.
            ChangeToMenu(a_Menu);
        }

        public void CloseMenu()
        {
            // The view and references are released here before the base Destroy runs; that method
            // checks IsAlive before destroying each registered view.
            m_DungeonMenuView.DestroyView();
            m_DungeonMenuView = null;
            m_PartyManager = null;
            m_QuickbarController = null;
            // Resets the selection so that the next Config starts from this member.
            m_SelectedPartyMemberID = EPartyMemberID.Alex;

            Destroy();
        }

        #endregion

        #region Event Handlers

        private void OnUpdate()
        {
            // Skips updates that arrive after CloseMenu has cleared the view.
            if (m_DungeonMenuView != null)
            {
                UpdateAllStatisticsInSelector();

                // Only the Ability page needs availability refreshed every update; statistics data
                // is pushed on a selection change and on a page change.
                if(m_ActiveDungeonMenu == EDungeonMenu.Ability)
                {
                    UpdateAllAbilities();
                }
            }
        }

        private void OnSelectedPartyMemberChanged(EPartyMemberID a_NewSelectedPartyMember)
        {
            // Fails if Config has not run, since the party manager is only set there.
            Assert.Check(m_PartyManager != null, "DungeonMenuController not configured properly");

            m_SelectedPartyMemberID = a_NewSelectedPartyMember;

            // Get the party member we just changed to
            m_DungeonMenuView.ClearAbilityList();

            PartyMember partyMember = m_PartyManager.FindPartyMember(a_NewSelectedPartyMember);
            Assert.Check(partyMember != null, "Unable to find party member with ID " + a_NewSelectedPartyMember);

            // Refresh the ability list
            PartyMemberUtilityAbilities abilityStorage = partyMember.UtilityAbilities;
            for (int abilityCount = 0; abilityCount < abilityStorage.GetAbilityCount(); ++abilityCount)
            {
                EUtilityAbilityID abilityID = abilityStorage.GetAbilityByIndex(abilityCount);

                UtilityAbilityBase ability = Singleton<UtilityAbilityManager>.GetInstance().GetAbilityByID(abilityID);
                // The last argument is availability. With 5 current mana, an ability costing 5 is
                // available and one costing 6 is not.
                m_DungeonMenuView.RegisterAbility(ability.AbilityDisplayName, ability.AbilityID, ability.AbilityDisplayIconPath, ability.ManaCost, ability.AbilityDescriptionLabel, ability.ManaCost <= partyMember.Stats.GetCurrentMana());
            }
            
            // Update the stats menu
            m_DungeonMenuView.SetStatisticsMenuData(partyMember.Stats);
        }

        private void OnAbilitySelected(EUtilityAbilityID a_AbilityID)
        {
            // Casts first, then refreshes the selector, because the cast may have changed the
            // members' mana.
            m_CastAbilityDelegate(m_SelectedPartyMemberID, a_AbilityID);
            UpdateAllStatisticsInSelector();

            // Close the menu if the ability is not party-targeted (a dungeon interaction)
			if(Singleton<UtilityAbilityManager>.GetInstance().GetAbilityByID(a_AbilityID).AbilityGroup == EUtilityAbilityGroup.DungeonInteraction)
            {
                // After CloseMenu the view and party manager are null, so nothing after this call
                // may use them.
                CloseMenu();
            }
        }

        private void OnQuickbarChangedCallback(int a_QuickbarID, EUtilityAbilityID a_UtilityAbility)
        {
            m_QuickbarController.RequestQuickbarAbilityChange(a_QuickbarID, m_SelectedPartyMemberID, a_UtilityAbility);
        }

        /// <summary>
        /// Toggles between the two pages; any other active menu value fails the assertion.
        /// </summary>
        public void OnChangeMenu()
        {
            // Determine the menu we should change to
            switch (m_ActiveDungeonMenu)
            {
                case EDungeonMenu.Ability:
                    ChangeToMenu(EDungeonMenu.Statistics);
                    break;

                case EDungeonMenu.Statistics:
                    ChangeToMenu(EDungeonMenu.Ability);
                    break;

                default:
                    Assert.Fail("Unknown active dungeon menu");
                    break;
            }
        }

        #endregion

        #region Private Member Functions
        private void ChangeToMenu(EDungeonMenu a_Menu)
        {
            // Pushes the selected member's stats before switching, so the page shows current
            // values.
            m_DungeonMenuView.SetStatisticsMenuData(m_PartyManager.GetPartyMemberByID(m_SelectedPartyMemberID).Stats);
            m_DungeonMenuView.SetSelectedMenu(a_Menu);
            m_ActiveDungeonMenu = a_Menu;
        }

        private void UpdateAllAbilities()
        {
            PartyMember partyMember = m_PartyManager.GetPartyMemberByID(m_SelectedPartyMemberID);

            for (int abilityCount = 0; abilityCount < partyMember.UtilityAbilities.GetAbilityCount(); ++abilityCount)
            {
                EUtilityAbilityID abilityID = partyMember.UtilityAbilities.GetAbilityByIndex(abilityCount);

                UtilityAbilityBase ability = Singleton<UtilityAbilityManager>.GetInstance().GetAbilityByID(abilityID);
                // Applies the same mana-cost rule as OnSelectedPartyMemberChanged to the already
                // registered abilities, matched by ID.
                m_DungeonMenuView.SetAbilityAvailable(abilityID, ability.ManaCost <= partyMember.Stats.GetCurrentMana());
            }
        } 

        private void UpdateAllStatisticsInSelector()
        {
            // The null check lets this return quietly once CloseMenu has cleared the view.
            if (m_DungeonMenuView != null)
            {
                foreach (PartyMember partyMember in m_PartyManager.GetPartyMembers())
                {
                    UnitStatistics stats = partyMember.Stats;
                    m_DungeonMenuView.UpdateSelectorStatistics(partyMember.PartyMemberID, stats.GetCurrentHealth(), stats.GetMaxHealth(), stats.GetCurrentMana(), stats.GetMaxMana());
                }
            }
        } 
        #endregion
    }
}
