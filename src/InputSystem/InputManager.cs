/*
 * Turns Unity input into one InputData per frame and hands it to registered handlers. Each Update
 * first captures InputHistory, then builds InputData from button links, axis links and the mouse,
 * offers it to every valid global handler and then to the handler stack, newest first, stopping at
 * the first handler that reports it handled. Links are defined once in Start, and handlers come
 * and go through InputLink objects whose delegate is cleared on removal.
 */
using System.Collections.Generic;
using UnityEngine;
using DalreDex.Core;

namespace DalreDex.InputSystem
{
    public class InputManager : MonoSingleton<InputManager>
    {
        /// <summary>
        /// Each valid global handler sees every frame's input, whatever the others return.
        /// </summary>
        [SerializeField] private List<InputLink> m_GlobalInputHandlerLinks = new List<InputLink>();
        /// <summary>
        /// Index 0 is the most recently added handler, which gets the first chance at input.
        /// </summary>
        [SerializeField] private List<InputLink> m_InputHandlerLinkStack = new List<InputLink>();
        private List<InputButtonLinkBase> m_ButtonLinks = new List<InputButtonLinkBase>();
        private List<InputAxisLink> m_AxisLinks = new List<InputAxisLink>();
        /// <summary>
        /// Keeps one second of samples and is handed to every button link each frame.
        /// </summary>
        private InputHistory m_InputHistory = new InputHistory(1.0f);


        protected void Start()
        {
            DefineInputLinks();
        }

        protected void Update()
        {
            // Captured before GenerateInputData so HasPointerMoved reflects this frame's mouse
            // position.
            m_InputHistory.Capture();

            InputData inputData = GenerateInputData();

            // Signal global input links
            EInputHandled inputHandled = SignalEvent(m_GlobalInputHandlerLinks, inputData, true);

            // Signal the input link stack, but only if the global link didnt eat the input
            if (inputHandled != EInputHandled.Yes)
            {
                inputHandled = SignalEvent(m_InputHandlerLinkStack, inputData, false);
            }
        }

        /// <summary>
        /// Setting the delegate before inserting at the front makes the link valid and first in
        /// line; adding the same link twice puts it in the stack twice.
        /// </summary>
        public void AddToInputHandlerStack(ref InputLink a_InputLink, InputLink.InputDelegate a_Functor)
        {
            a_InputLink.SetData(a_Functor);
            m_InputHandlerLinkStack.Insert(0, a_InputLink);
        }

        public void RemoveFromInputHandlerStack(ref InputLink a_InputLink)
        {
            // A ref parameter cannot be used inside a lambda, hence the local copy; RemoveAll
            // drops every occurrence of the link.
            var linkCopy = a_InputLink;
            m_InputHandlerLinkStack.RemoveAll(obj => obj == linkCopy);
            a_InputLink.Reset();
        }

        /// <summary>
        /// Appended, so global handlers run in the order they were added.
        /// </summary>
        public void AddGlobalInputHandler(ref InputLink a_InputLink, InputLink.InputDelegate a_Functor)
        {
            a_InputLink.SetData(a_Functor);
            m_GlobalInputHandlerLinks.Add(a_InputLink);
        }

        public void RemoveGlobalInputHandler(ref InputLink a_InputLink)
        {
            var linkCopy = a_InputLink;
            m_GlobalInputHandlerLinks.RemoveAll(obj => obj == linkCopy);
            a_InputLink.Reset();
        }

        /// <summary>
        /// Counts only the stack, not global handlers.
        /// </summary>
        public int GetInputHandlerQueueSize()
        {
            return m_InputHandlerLinkStack.Count;
        }

        /// <summary>
        /// Link events come before the mouse click events, and an axis value is added for each axis
        /// link, so GetAxisValue succeeds for the four axes defined in DefineInputLinks.
        /// </summary>
        private InputData GenerateInputData()
        {
            InputData inputData = new InputData();
            GenerateButtonData(inputData);
            GenerateAxisData(inputData);
            GeneratePointerData(inputData);
            return inputData;
        }

        private void GeneratePointerData(InputData a_InputData)
        {
            // The position is divided by the screen size, so a cursor at (960, 540) on a 1920 by
            // 1080 screen gives (0.5, 0.5).
            Vector2 pos = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
            a_InputData.SetMouseData(pos, m_InputHistory.HasPointerMoved());

            // Only the press frame counts, so a held mouse button adds its event once.
            if (Input.GetMouseButtonDown(0))
            {
                a_InputData.AddInputEvent(new ButtonEvent(EInputEvent.PointerClick));
            }
            if (Input.GetMouseButtonDown(1))
            {
                a_InputData.AddInputEvent(new ButtonEvent(EInputEvent.PointerAltClick));
            }
        }

        private void GenerateButtonData(InputData a_InputData)
        {
            int linkCount = m_ButtonLinks.Count;
            for (int i = 0; i < linkCount; i++)
            {
                m_ButtonLinks[i].GenerateEvents(a_InputData, m_InputHistory);
            }
        }

        private void GenerateAxisData(InputData a_InputData)
        {
            foreach (var axisLink in m_AxisLinks)
            {
                // Held buttons give +1 and -1 and the raw Unity axis is added on top without
                // clamping, so Right held with the stick at 0.5 yields 1.5 and the range runs from
                // -2 to 2.
                float axisValue = (Input.GetButton(axisLink.PositiveButtonName) ? 1.0f : 0.0f) - (Input.GetButton(axisLink.NegativeButtonName) ? 1.0f : 0.0f);
                // A null axis name leaves the value to the two buttons alone.
                if (axisLink.UnityAxisName != null)
                {
                    axisValue += Input.GetAxisRaw(axisLink.UnityAxisName);
                }
                a_InputData.AddAxisValue(new InputAxisData(axisLink.Axis, axisValue));
            }
        }

        private void DefineInputLinks()
        {
            // Register axis which act as 2-axis button source
            m_InputHistory.RegisterAxis("Joy1XAxis");
            // Registered axes are sampled into InputHistory each frame; the pad axes below are
            // read only by their own links.
            m_InputHistory.RegisterAxis("Joy1YAxis");

            // Generic buttons getting detected
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Up,         "Up"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Down,       "Down"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Left,       "Left"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Right,      "Right"));

            // Axis links add an event once when the value passes 0.7 either way and again only
            // after it returns within -0.7 to 0.7, so a held stick gives one Right or Left, not
            // one per frame. A button and an axis mapped to one event can both add it in the same
            // frame.
            m_ButtonLinks.Add(new InputButtonLinkAxis(EInputEvent.Right, EInputEvent.Left, "Joy1XAxis", 0.7f));
            m_ButtonLinks.Add(new InputButtonLinkAxis(EInputEvent.Up,    EInputEvent.Down, "Joy1YAxis", 0.7f));
            // D-pad links map like the stick links: positive X gives Right and positive Y gives Up.
            m_ButtonLinks.Add(new InputButtonLinkAxis(EInputEvent.Right, EInputEvent.Left, "JoyDpadXAxis", 0.7f));
            m_ButtonLinks.Add(new InputButtonLinkAxis(EInputEvent.Up,    EInputEvent.Down, "JoyDpadYAxis", 0.7f));

            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Confirm,    "Confirm"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Cancel,     "Cancel"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.MenuTabLeft, "MenuTabLeft"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.MenuTabRight,"MenuTabRight"));

            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.BattleGameSpeedIncrease, "BattleGameSpeedIncrease"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.BattleGameSpeedDecrease, "BattleGameSpeedDecrease"));

            // Dungeon event
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.DungeonOpenDungeonMenu, "DungeonOpenDungeonMenu"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.DungeonUtilityAbilityQuickbar1, "DungeonUtilityAbilityQuickbar1"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.DungeonUtilityAbilityQuickbar2, "DungeonUtilityAbilityQuickbar2"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.OpenIngameMenu, "OpenIngameMenu"));

            // Alt button links
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Joy2Up, "Alt-Up"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Joy2Down, "Alt-Down"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Joy2Left, "Alt-Left"));
            m_ButtonLinks.Add(new InputButtonLinkButton(EInputEvent.Joy2Right, "Alt-Right"));

            // Axis names used by InputData
            m_AxisLinks.Add(new InputAxisLink(EAxis.Joy1XAxis, "Joy1XAxis", "Right", "Left"));
            // Each pairs button names with a Unity axis, and GenerateAxisData sums them into one
            // value.
            m_AxisLinks.Add(new InputAxisLink(EAxis.Joy1YAxis, "Joy1YAxis", "Up", "Down"));
            m_AxisLinks.Add(new InputAxisLink(EAxis.Joy2XAxis, "Joy2XAxis", "Alt-Right", "Alt-Left"));
            m_AxisLinks.Add(new InputAxisLink(EAxis.Joy2YAxis, "Joy2YAxis", "Alt-Up", "Alt-Down"));
        }

        /// <summary>
        /// Returns Yes when any called link reports Yes. With a_SignalAll every valid link is
        /// called; otherwise the walk stops at the first Yes, so handlers further down never see
        /// that frame's input.
        /// </summary>
        private EInputHandled SignalEvent(List<InputLink> a_InputLinkList, InputData a_InputData, bool a_SignalAll)
        {
            bool validCheckFailed = false;
            EInputHandled inputHandled = EInputHandled.No;
            // A copy is walked, since a handler may remove itself (or another) from the list; a
            // removed link is reset, so it fails IsValid below and is not signalled.
            foreach (InputLink link in a_InputLinkList.ToArray())
            {
                if (link.IsValid())
                {
                    EInputHandled linkHandled = link.Signal(a_InputData);
                    if (linkHandled == EInputHandled.Yes)
                    {
                        inputHandled = linkHandled;
                        if (!a_SignalAll)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    validCheckFailed = true;
                }
            }

            // Invalid links are skipped during the walk and removed in one pass afterwards, a pass
            // that also drops null entries.
            if (validCheckFailed)
            {
                CleanupInvalidSignalLinks(a_InputLinkList);
            }

            return inputHandled;
        }

        private void CleanupInvalidSignalLinks(List<InputLink> a_InputLinkList)
        {
            a_InputLinkList.RemoveAll(obj => obj == null || !obj.IsValid());
        }

        /// <summary>
        /// A fixed table from event to the physical source shown for it; several events share a
        /// source, such as Joy_Button_5 for MenuTabLeft, BattleGameSpeedIncrease and
        /// DungeonUtilityAbilityQuickbar1. Events without a case, such as PointerClick or
        /// OpenIngameMenu, fail the assertion.
        /// </summary>
        public EInputSource GetBoundButton(EInputEvent a_InputEvent)
        {
            EInputSource inputSource;
            switch(a_InputEvent)
            {
                case EInputEvent.Up:
                    inputSource = EInputSource.DpadUp;
                    break;
                case EInputEvent.Down:
                    inputSource = EInputSource.DpadDown;
                    break;
                case EInputEvent.Left:
                    inputSource = EInputSource.DpadLeft;
                    break;
                case EInputEvent.Right:
                    inputSource = EInputSource.DpadRight;
                    break;
                case EInputEvent.Confirm:
                    inputSource = EInputSource.Joy_Button_1;
                    break;
                case EInputEvent.Cancel:
                    inputSource = EInputSource.Joy_Button_2;
                    break;
                case EInputEvent.Joy2Up:
                case EInputEvent.Joy2Down:
                case EInputEvent.Joy2Left:
                case EInputEvent.Joy2Right:
                    inputSource = EInputSource.Joy_Stick_2;
                    break;
                case EInputEvent.MenuTabLeft:
                    inputSource = EInputSource.Joy_Button_5;
                    break;
                case EInputEvent.MenuTabRight:
                    inputSource = EInputSource.Joy_Button_6;
                    break;
                case EInputEvent.BattleGameSpeedIncrease:
                    inputSource = EInputSource.Joy_Button_5;
                    break;
                case EInputEvent.BattleGameSpeedDecrease:
                    inputSource = EInputSource.Joy_Button_6;
                    break;
                case EInputEvent.DungeonOpenDungeonMenu:
                    inputSource = EInputSource.Joy_Button_1;
                    break;
                case EInputEvent.DungeonUtilityAbilityQuickbar1:
                    inputSource = EInputSource.Joy_Button_5;
                    break;
                case EInputEvent.DungeonUtilityAbilityQuickbar2:
                    inputSource = EInputSource.Joy_Button_6;
                    break;
                default:
                    Assert.Fail("Could not get bound button for input event " + a_InputEvent + " input event is unknown");
                    // Gives the method a value to return if execution continues past the
                    // assertion.
                    inputSource = EInputSource.Joy_Button_1;
                    break;
            }

            return inputSource;
        }
    }
}
