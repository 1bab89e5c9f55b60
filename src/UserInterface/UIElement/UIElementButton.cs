/*
 * Draws a clickable GUI button and reports pushes to a single callback. A click seen by GUI.Button
 * is turned into a Confirm input message and passed to ButtonPushed. ButtonPushed is public, so
 * other input paths can trigger the same callback. Highlight only changes the tint used when
 * drawing.
 */
using DalreDex.Core;
using DalreDex.InputSystem;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;
using UnityEngine;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementButton : UIElementStaticDataParsable
	{
		public delegate void ButtonPushedCallback(UIElementButton a_ButtonInstance);

		public UIElementButton()
		{
		}

		public ButtonPushedCallback OnButtonPushed
		{
			get
			{
				return m_ButtonPushedCallback;
			}
			set
			{
				m_ButtonPushedCallback = value;
			}
		}

		protected override void DoGUI()
		{
			// GUI.color is restored at the end so the highlight tint does not carry over to
			// elements drawn after this one.
			Color originalColor = GUI.color;
			GUI.color = m_IsHighlighted ? Color.green : Color.white;

			bool elementWasClicked;
			if (RenderStyle.Style != null)
			{
				elementWasClicked = GUI.Button(GetGUIRectangle(), GUIContent.none, RenderStyle.Style);
			}
			else
			{
				elementWasClicked = GUI.Button(GetGUIRectangle(), GUIContent.none);
			}

			if (elementWasClicked)
			{
				ButtonPushed(new UIInputEvent(EInputEvent.Confirm));
			}

			GUI.color = originalColor;
		}

		/// <summary>
		/// The message argument is not read; the callback receives only the button, and nothing
		/// happens when no callback is set.
		/// </summary>
		public void ButtonPushed(UIInputEvent a_Event)
		{
			if (m_ButtonPushedCallback != null)
			{
				m_ButtonPushedCallback(this);
			}
		}

		public void Highlight(bool a_Highlighted)
		{
			m_IsHighlighted = a_Highlighted;
		}

		protected override void ApplyTypeSpecificProperties(UIElementStaticData a_ElementData)
		{
		}

		protected override void ResetTypeSpecificProperties()
		{
		}

		private ButtonPushedCallback m_ButtonPushedCallback;
		private bool m_IsHighlighted;
	}
}
