/*
 * Builds a vertical column of generic buttons, one per choice, inside a grid controller that moves
 * focus with Up and Down. Each choice's integer ID sets both its grid row and its on-screen row.
 * Only the focused button accepts input, so Confirm presses that button. A press is mapped back to
 * its ID through m_ChoiceList and reported to the MultiChoiceMenuController.
 */
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.InputSystem;
using DalreDex.Localization;
using DalreDex.UserInterface.Controller;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.UIElement;
using UnityEngine;

namespace DalreDex.UserInterface.View
{
    public class MultiChoiceMenuView : UserInterfaceViewBase
    {
        const float BUTTON_WIDTH = 128.0f;
        const float BUTTON_HEIGHT = 24.0f;

        private GridController m_GridController = new GridController();
        private List<ButtonCallbackPair> m_ChoiceList = new List<ButtonCallbackPair>();

        public MultiChoiceMenuView() : base()
        {
            m_GridController.AutoSize = true;
            AddChild(m_GridController);

            // Only Up and Down are bound, so focus moves along column 0, where every choice is
            // placed.
            m_GridController.RegisterInputEventHandler<UIInputEvent>(
                new UIEventHandler.InputEventHandler(EInputEvent.Down, m_GridController.SelectDown),
                new UIEventHandler.InputEventHandler(EInputEvent.Up, m_GridController.SelectUp));
        }

        public void AddChoice(int a_CallbackID, TextLabel a_Text)
        {
            ButtonCallbackPair entry;
            // Example: ID 2 gives a 128 by 24 button at y 48 in grid cell (0, 2). Two choices with
            // the same ID would land on the same row and cell.
            entry.m_CallbackID = a_CallbackID;
            entry.m_Button = UIElementFactory.Create("Button_Generic") as UIElementButton;

            entry.m_Button.Size = new Dimension(new Vector2(BUTTON_WIDTH, BUTTON_HEIGHT), Vector2.zero);
            // Each button sits on its own row, one under the other.
            entry.m_Button.LocalPosition = new Dimension(new Vector2(0, a_CallbackID * BUTTON_HEIGHT), Vector2.zero);
            // The Confirm handler below pushes the button, and the push is delivered to
            // ButtonPushed, which recovers the choice ID from the button itself.
            entry.m_Button.OnButtonPushed = ButtonPushed;

            entry.m_Button.RegisterInputEventHandler<UIInputEvent>(
                new UIEventHandler.InputEventHandler(
                    EInputEvent.Confirm,
                    (UIInputEvent a_Event) =>
                    {
                        entry.m_Button.ButtonPushed(a_Event);
                    }));

            UIElementLabel label = UIElementFactory.Create("Label_Generic") as UIElementLabel;
            label.Align = EAnchorAlign.CenterCenter;
            label.AutoSize = true;
            label.SetLabel(a_Text);

            entry.m_Button.AddChild(label);

            m_ChoiceList.Add(entry);

            // When focused, the button's width offset becomes 400 and it takes input. When not
            // focused, the offset drops to 200 and input is off, so only one button reacts to
            // Confirm.
            m_GridController.AddToGrid(0, a_CallbackID, entry.m_Button, _Selected =>
            {
                entry.m_Button.Size.OffsetX = _Selected ? 400 : 200;
                entry.m_Button.EventHandlingEnabled = _Selected;
                entry.m_Button.Highlight(_Selected);
            });
        }

        private void ButtonPushed(UIEventHandler a_UIElement)
        {
            UIElementButton button = a_UIElement as UIElementButton;
            int choiceIndex = GetCallbackIDForButton(button);
            NotifyChoiceSelected(choiceIndex);
        }

        /// <summary>
        /// Searches linearly by reference. If the button was never added through AddChoice, it
        /// returns -1 and fails the assertion.
        /// </summary>
        private int GetCallbackIDForButton(UIElementButton a_Button)
        {
            int result = -1;
            bool callbackFound = false;
            foreach(ButtonCallbackPair entry in m_ChoiceList)
            {
                if (entry.m_Button == a_Button)
                {
                    result = entry.m_CallbackID;
                    callbackFound = true;
                    break;
                }
            }

            Assert.Check(callbackFound, "Unable to get callback ID for button");

            return result;
        }

        private void NotifyChoiceSelected(int a_ChoiceIndex)
        {
            GetController<MultiChoiceMenuController>().OnChoiceSelected(a_ChoiceIndex);
        }

        /// <summary>
        /// Stored by value in the list. The button reference inside each copy is what links a list
        /// entry to the pressed button.
        /// </summary>
        private struct ButtonCallbackPair
        {
            public int m_CallbackID;
            public UIElementButton m_Button;
        }
    }
}
