/*
 * Shows a party member picker that holds exclusive input until it is destroyed. Config registers
 * each member the caller's predicate accepts, with current and maximum health and mana, and then
 * claims exclusive input for the view. The view reports confirm or cancel through the public
 * handlers, which forward to the caller's actions. OnDestroy releases the exclusive input.
 */
using DalreDex.StaticData;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;
using System;
using DalreDex.Core;
using DalreDex.Party;

namespace DalreDex.UserInterface.Controller
{
    public class PartyMemberSelectionController : UserInterfaceControllerBase
    {
        #region Private Members

        private PartyMemberSelectionView m_View;
        private Action<EPartyMemberID> m_OnSelectionConfirmed;
        private Action m_OnSelectionCanceled;

        #endregion

        #region Public Member Functions

        public PartyMemberSelectionController()
        {
            m_View = ViewFactory.CreateView<PartyMemberSelectionView>(this);
        }

        public void Config(PartyManager a_PartyManager, Action<EPartyMemberID> a_OnSelectionConfirmed, Action a_OnSelectionCanceled, Func<PartyMember, bool> a_IsSelectableDelegate)
        {
            m_OnSelectionConfirmed = a_OnSelectionConfirmed;
            m_OnSelectionCanceled = a_OnSelectionCanceled;

            // Add our party members
            foreach(PartyMember member in a_PartyManager.GetPartyMembers())
            {
                if(a_IsSelectableDelegate(member))
                {
                    // The member ID is passed as an int and cast back to EPartyMemberID in
                    // OnSelectionConfirmed.
                    m_View.RegisterPartyMember((int)member.PartyMemberID, member.NameLabel.LabelID, member.Stats.GetCurrentHealth(), member.Stats.GetMaxHealth(), member.Stats.GetCurrentMana(), member.Stats.GetMaxMana());
                }
            }

            // Set as exclusive input
            MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.RequestExclusiveInputEvents(m_View);
        }
        #endregion

        #region Framework Functions

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Release our exclusive input
            MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.ReleaseExclusiveInputEvents(m_View);
        }

        #endregion

        #region Event Handlers

        public void OnSelectionConfirmed(int a_SelectedPartyMemberID)
        {
            // The action is called without a null check, so Config must have run before the view
            // can confirm or cancel.
            m_OnSelectionConfirmed((EPartyMemberID)a_SelectedPartyMemberID);
        }

        public void OnSelectionCanceled()
        {
            m_OnSelectionCanceled();
        }

        #endregion
    }
}
