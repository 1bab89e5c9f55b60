/*
 * Routes UI event messages through a tree of display objects and calls handlers that elements
 * attach for each message type. Each handler is linked into a per-element MessageSignaller. The
 * input and pointer overloads wrap a caller's callbacks in a filter on the button or pointer event
 * before linking. SignalEvent walks the children depth-first, visiting children before the
 * element's own handlers, and the message's type decides which handlers run. EventHandlingEnabled
 * set to false makes an element and its whole subtree ignore events, unless the message opts out
 * of that check.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.InputSystem;
using DalreDex.UserInterface.Events;
using UnityEngine;

namespace DalreDex.UserInterface.Core
{
	public abstract class UIEventHandler : UIDisplayObject
	{
		/// <summary>
		/// Pairs one input button with the callback to run when an input message carries that
		/// button.
		/// </summary>
		public class InputEventHandler
		{
			public EInputEvent m_Button;
			public Action<UIInputEvent> m_Handler;

			public InputEventHandler(EInputEvent a_Button, Action<UIInputEvent> a_Handler)
			{
				m_Button = a_Button;
				m_Handler = a_Handler;
			}
		}

		/// <summary>
		/// Pairs one pointer event kind with the callback to run when a pointer message carries it.
		/// </summary>
		public class PointerEventHandler
		{
			public EUIPointerEvent m_PointerEvent;
			public Action<UIPointerEvent> m_Handler;

			public PointerEventHandler(EUIPointerEvent a_PointerEvent, Action<UIPointerEvent> a_Handler)
			{
				m_PointerEvent = a_PointerEvent;
				m_Handler = a_Handler;
			}
		}

		protected UIEventHandler()
		{
		}

		public bool EventHandlingEnabled
		{
			get { return m_EventHandlingEnabled; }
			set { m_EventHandlingEnabled = value; }
		}

		/// <summary>
		/// All entries share one signaller link, so UnregisterEventHandler&lt;EVENT_MESSAGE&gt;
		/// removes them together. Entries are checked in array order, and once one of them sets
		/// EventIsHandled the later matching entries are skipped.
		/// </summary>
		public void RegisterInputEventHandler<EVENT_MESSAGE>(params InputEventHandler[] a_InputEvents)
			where EVENT_MESSAGE : UIInputEvent
		{
			RegisterEventHandler<EVENT_MESSAGE>(delegate (EVENT_MESSAGE a_Message)
			{
				foreach (var inputEvent in a_InputEvents)
				{
					if (a_Message.Button == inputEvent.m_Button && !a_Message.EventIsHandled)
					{
						inputEvent.m_Handler(a_Message);
					}
				}
			}
			);
		}

		/// <summary>
		/// Unlike the array overload, this callback runs on a matching button even when
		/// EventIsHandled is already set.
		/// </summary>
		public void RegisterInputEventHandler<EVENT_MESSAGE>(InputEventHandler a_InputEvent)
			where EVENT_MESSAGE : UIInputEvent
		{
			RegisterEventHandler<EVENT_MESSAGE>(delegate (EVENT_MESSAGE a_Message)
			{
				if (a_InputEvent.m_Button == a_Message.Button)
				{
					a_InputEvent.m_Handler(a_Message);
				}
			}
			);
		}

		/// <summary>
		/// An entry fires only if its pointer event matches and the pointer position lies inside
		/// the rectangle GetScreenRect returns. No entry checks EventIsHandled, so several entries
		/// for the same pointer event all fire.
		/// </summary>
		public void RegisterPointerEventHandler(params PointerEventHandler[] a_PointerEvents)
		{
			RegisterEventHandler<UIPointerEvent>(delegate (UIPointerEvent a_Message)
			{
				foreach (var pointerEvent in a_PointerEvents)
				{
					if (pointerEvent.m_PointerEvent == a_Message.PointerEvent)
					{
						if (GetScreenRect().Contains(a_Message.PointerPosition))
						{
							pointerEvent.m_Handler(a_Message);
						}
					}
				}
			}
			);
		}

		public void RegisterPointerEventHandler(PointerEventHandler a_PointerEvent)
		{
			RegisterEventHandler<UIPointerEvent>(delegate (UIPointerEvent a_Message)
			{
				if (a_PointerEvent.m_PointerEvent == a_Message.PointerEvent)
				{
					if (GetScreenRect().Contains(a_Message.PointerPosition))
					{
						a_PointerEvent.m_Handler(a_Message);
					}
				}
			}
			);
		}

		/// <summary>
		/// Records the link with its message type so UnregisterEventHandler can find every link of
		/// that type.
		/// </summary>
		public void RegisterEventHandler<EVENT_MESSAGE>(MessageSignalDelegate<EVENT_MESSAGE> a_Handler)
			where EVENT_MESSAGE : UIEventMessageBase
		{
			var link = new SignalLink();
			m_EventSignaller.Link(ref link, a_Handler);
			m_EventSignalLinkList.Add(new Pair<Type,SignalLink>(typeof(EVENT_MESSAGE), link));
		}

		/// <summary>
		/// Removes every handler registered for this message type at once; one handler alone cannot
		/// be removed.
		/// </summary>
		public void UnregisterEventHandler<EVENT_MESSAGE>()
		{
			m_EventSignaller.Unlink<EVENT_MESSAGE>();
			m_EventSignalLinkList.RemoveAll(pair => pair.First == typeof(EVENT_MESSAGE));
		}

		/// <summary>
		/// Example: parent P with children A and B gets a Bubbling event that A's subtree marks
		/// handled. B is never visited and P's own handlers are skipped. A Broadcast event reaches
		/// A, B and then P whatever EventIsHandled says. A Single event skips the children and
		/// reaches only P's handlers.
		/// </summary>
		public void SignalEvent<EVENT_MESSAGE>(EVENT_MESSAGE a_Event)
			where EVENT_MESSAGE : UIEventMessageBase
		{
			if (m_EventHandlingEnabled || a_Event.IgnoreEventHandlingEnabledStatus)
			{
				if (a_Event.MessageType == UIEventMessageBase.EEventMessageType.Broadcast || a_Event.MessageType == UIEventMessageBase.EEventMessageType.Bubbling)
				{
					for (int i = 0; i < GetChildCount(); ++i)
					{
						var eventHandler = GetChildByIndex(i) as UIEventHandler;

						if (eventHandler != null)
						{
							eventHandler.SignalEvent(a_Event);

							// Only Bubbling stops at the first handling child; Broadcast keeps
							// visiting siblings.
							if (a_Event.EventIsHandled && a_Event.MessageType == UIEventMessageBase.EEventMessageType.Bubbling)
							{
								break;
							}
						}
					}
				}

				if (!a_Event.EventIsHandled || a_Event.MessageType == UIEventMessageBase.EEventMessageType.Broadcast)
				{
					m_EventSignaller.Signal(a_Event);
				}
			}
		}

		private MessageSignaller m_EventSignaller = new MessageSignaller();
		private List<Pair<Type, SignalLink>> m_EventSignalLinkList = new List<Pair<Type, SignalLink>>();
		private bool m_EventHandlingEnabled = true;
	}
}
