/*
 * Keeps a two-slot quickbar in which each slot binds a party member to a dungeon-interaction
 * utility ability. Slots are filled from save data or through RequestQuickbarAbilityChange, which
 * the dungeon menu calls and which also sets the slot icon in the view. StoreInSaveChunk writes
 * the slots back. When the view reports a slot press, OnQuickbarSelected starts the cast through
 * the delegate given at construction, unless the slot is empty or an ability is already being
 * cast.
 */
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Unit.OrderHandler;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.UserInterface.View;
using DalreDex.Dungeon.UtilityAbility;
using DalreDex.Saving;

namespace DalreDex.UserInterface.Controller
{
    public class DungeonUtilityAbilityQuickbarController : UserInterfaceControllerBase
    {
        #region Inner Types

        public delegate bool StartCastingAbilityDelegate(EPartyMemberID a_PartyMember, EUtilityAbilityID a_Ability);

        /// <summary>
        /// An empty slot is a null entry in m_QuickbarData, not an instance holding default IDs.
        /// </summary>
        private class QuickbarData
        {
            public EPartyMemberID m_PartyMemberID;
            public EUtilityAbilityID m_UtilityAbilityID;

            public QuickbarData(EPartyMemberID a_PartyMemberID, EUtilityAbilityID a_AbilityID)
            {
                m_PartyMemberID = a_PartyMemberID;
                m_UtilityAbilityID = a_AbilityID;
            }
        }
        #endregion

        #region Constants

        private const int NUM_QUICKBAR_ENTRIES = 2;

        #endregion

        #region Private Members

        private StartCastingAbilityDelegate m_StartCastingAbility;
        private DungeonUtilityAbilityQuickbarView m_View;
        /// <summary>
        /// Holds NUM_QUICKBAR_ENTRIES entries, all null until assigned.
        /// </summary>
        private QuickbarData[] m_QuickbarData = new QuickbarData[NUM_QUICKBAR_ENTRIES];

        #endregion

        #region Public Member Functions

        public DungeonUtilityAbilityQuickbarController(StartCastingAbilityDelegate a_StartCastingDelegate)
        {
            m_StartCastingAbility = a_StartCastingDelegate;

            m_View = ViewFactory.CreateView<DungeonUtilityAbilityQuickbarView>(this);
            m_View.Initialize(OnQuickbarSelected);
        }

        public void SetQuickbarFromSaveData(SaveGameChunkPlayer a_PlayerData)
        {
            for(int quickbarIndex = 0; quickbarIndex < NUM_QUICKBAR_ENTRIES; ++quickbarIndex)
            {
                SaveGameChunkPlayer.QuickbarData quickbardata = a_PlayerData.GetQuickbarData(quickbarIndex);

                if(quickbardata != null)
                {
                    // Goes through RequestQuickbarAbilityChange, so saved abilities outside the
                    // DungeonInteraction group are not placed, and icons are set for those that
                    // are.
                    RequestQuickbarAbilityChange(quickbarIndex, quickbardata.m_PartyMemberID, quickbardata.m_UtilityAbilityID);
                }
            }
        }

        public void StoreInSaveChunk(SaveGameChunkPlayer a_PlayerData)
        {
            for(int quickbarIndex = 0; quickbarIndex < NUM_QUICKBAR_ENTRIES; ++quickbarIndex)
            {
                QuickbarData quickbarEntry = GetQuickbarDataForID(quickbarIndex);

                // Empty slots are stored as null, so loading leaves them empty.
                SaveGameChunkPlayer.QuickbarData storeData = null;

                if(quickbarEntry != null)
                {
                    storeData = new SaveGameChunkPlayer.QuickbarData(quickbarEntry.m_PartyMemberID, quickbarEntry.m_UtilityAbilityID);
                }

                a_PlayerData.SetQuickbarData(quickbarIndex, storeData);
            }
        }

        /// <summary>
        /// Returns false and leaves the slot unchanged when the ability's group is not
        /// DungeonInteraction. Only dungeon-interaction abilities can be placed on the quickbar.
        /// </summary>
        public bool RequestQuickbarAbilityChange(int a_QuickbarID, EPartyMemberID a_PartyMemberID, EUtilityAbilityID a_AbilityID)
        {
            bool isAbilityChanged = false;

            // Get the data we are trying to change to
            UtilityAbilityBase abilityData = Singleton<UtilityAbilityManager>.GetInstance().GetAbilityByID(a_AbilityID);

            // Make sure the ability is valid
			if (abilityData.AbilityGroup == EUtilityAbilityGroup.DungeonInteraction)
            {
                SetQuickbarData(a_QuickbarID, a_PartyMemberID, a_AbilityID);

                m_View.SetQuickbarIcon(a_QuickbarID, abilityData.AbilityDisplayIconPath);

                isAbilityChanged = true;
            }

            return isAbilityChanged;
        }
        #endregion

        #region Private Member Functions


        private void SetQuickbarData(int a_QuickbarID, EPartyMemberID a_PartyMemberID, EUtilityAbilityID a_AbilityID)
        {
            // The slot ID must be below NUM_QUICKBAR_ENTRIES, that is, 0 or 1.
            Assert.Check(a_QuickbarID < m_QuickbarData.Length, "Unable to set quickbar ID " + a_QuickbarID + "ID is out of bounds");
            m_QuickbarData[a_QuickbarID] = new QuickbarData(a_PartyMemberID, a_AbilityID);
        }

        private QuickbarData GetQuickbarDataForID(int a_QuickbarID)
        {
            Assert.Check(a_QuickbarID < m_QuickbarData.Length, "Unable to get quickbar ID " + a_QuickbarID + "ID is out of bounds");
            return m_QuickbarData[a_QuickbarID];
        }
        #endregion

        #region Event Handlers

        private void OnQuickbarSelected(int a_QuickbarID)
        {
            // Get the data for the ability we are trying to use
            QuickbarData abilityData = GetQuickbarDataForID(a_QuickbarID);

            // Does nothing when the slot is empty or when the ability manager reports a cast in
            // progress, so a repeated press does not start a second cast.
            if (abilityData != null && !Singleton<UtilityAbilityManager>.GetInstance().GetIsCastingAbility())
            {
                m_StartCastingAbility(abilityData.m_PartyMemberID, abilityData.m_UtilityAbilityID);
            }
        }
        #endregion
    }
}
