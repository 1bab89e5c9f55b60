/*
 * Builds the battle action list and a description panel placed to its right. Each added action
 * gets a callback that shows its description in the panel when the action becomes selected. The
 * panel is moved every time the list resizes, so it stays beside the list. OnDestroy unsubscribes
 * the resize handler.
 */
using UnityEngine;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Core;
using System;
using DalreDex.BattleSystem;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.Localization;

namespace DalreDex.UserInterface.Controller
{
    public class TurnHandlerActionSelectionController : UserInterfaceControllerBase
    {
        public TurnHandlerActionSelectionView m_ActionListView;
        public TurnHandlerActionDescriptionView m_DescriptionView;
        public TurnHandlerActionSelectionController()
        {
            m_ActionListView = ViewFactory.CreateView<TurnHandlerActionSelectionView>(this);
            m_ActionListView.OnResize += m_ActionListView_OnResize;

            m_DescriptionView = ViewFactory.CreateView<TurnHandlerActionDescriptionView>(this);
            RepositionDescriptionView();
        }

        private void RepositionDescriptionView()
        {
            // Example: a list at offset 20 that is 300 wide puts the panel at offset 320.
            m_DescriptionView.LocalPosition.OffsetX = m_ActionListView.ScreenSizeAbsolute.x + m_ActionListView.LocalPosition.OffsetX;
        }

        void m_ActionListView_OnResize(Vector2 a_NewSize)
        {
            RepositionDescriptionView();
        }

        public void AddAction(ELabelID a_TextLabel, Action a_SelectionAction, string a_ActionIcon, ELabelID a_DescriptionLabel)
        {
            // Label-only actions are always available and show empty cost text.
            m_ActionListView.AddAction(a_TextLabel, a_SelectionAction, a_ActionIcon, (bool a_Selected) =>
            {
                if (a_Selected)
                {
                    TextLabel descriptionLabel = new TextLabel(a_DescriptionLabel);
                    m_DescriptionView.SetDescriptionLabel(descriptionLabel);
                }
            }, true, string.Empty);
        }

        public void AddAction(BattleAbilityBase a_Ability, Action a_SelectionAction, bool a_IsAvailable)
        {
            // Ability actions take their label, icon and description from the ability's static
            // data.
            m_ActionListView.AddAction(a_Ability.StaticData.DisplayLabel, a_SelectionAction, a_Ability.StaticData.AbilityIconPath, (bool a_Selected) =>
            {
                if (a_Selected)
                {
                    TextLabel descriptionLabel = new TextLabel(a_Ability.StaticData.DisplayDescriptionLabel);
                    m_DescriptionView.SetDescriptionLabel(descriptionLabel);
                }
            }, a_IsAvailable, a_Ability.StaticData.CastingCost.ToString());
        }

        #region Framework Functions
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unsubscribing means the list view no longer calls this controller once it is
            // destroyed.
            m_ActionListView.OnResize -= m_ActionListView_OnResize;
        }
        #endregion

    }
}
