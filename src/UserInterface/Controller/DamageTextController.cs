/*
 * Builds a floating damage number from the "DamageTextWidget" static layout and lets the caller
 * place, relabel and tint it. The constructor creates the view before calling SetText, because
 * SetText reads a child label of that view.
 */
using UnityEngine;
using DalreDex.UserInterface.View;
using System.Runtime.CompilerServices;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.UIElement;
using DalreDex.Localization;
using DalreDex.Saving;

namespace DalreDex.UserInterface.Controller
{
    public class DamageTextController : UserInterfaceControllerBase
    {
        #region Private Members

        private GenericWidgetView m_TextWidgetView;

        #endregion

        #region Public Member Functions

        public DamageTextController(string a_NumberText)
        {
			m_TextWidgetView = ViewFactory.CreateView<GenericWidgetView>(this);
			m_TextWidgetView.CreateFromStaticData("DamageTextWidget", SubstitutionList.Empty);

			SetText(a_NumberText);
        }

        public void SetPosition(Vector2 a_Position)
        {
            // The caller passes a screen-space point, which is converted into the GUI space of the
            // view's context before it becomes the widget's local position.
            Vector2 positionOutput = m_TextWidgetView.Context.ScreenToGUIPoint(a_Position);
            m_TextWidgetView.LocalPosition = new Dimension(positionOutput, Vector2.zero);
        }

        public void SetText(string a_Text)
        {
            // Relies on the widget layout keeping its text label as the first child, at index 0; a
            // layout with a different child order breaks this lookup.
            UIElementLabel label = m_TextWidgetView.GetChildByIndex<UIElementLabel>(0);
            label.SetLabel(new LocalizedText(a_Text));
        }

		public void SetColor(Color a_Color)
		{
			m_TextWidgetView.BlendColor = a_Color;
		}

        #endregion
    }
}
