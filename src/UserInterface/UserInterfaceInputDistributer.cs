/*
 * Turns one frame of raw input into UI events. Each button event present is signalled as a
 * UIInputEvent, then pointer moves and clicks are signalled as pointer events in screen
 * coordinates. Events go to the whole context, or, while any handler is on the exclusive stack,
 * only to the top one. The stack is last-in first-out, and a release must name the top handler.
 * The result tells the caller whether the UI consumed the input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.View;
using DalreDex.StaticData;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.InputSystem;
using DalreDex.Localization;

namespace DalreDex.UserInterface
{
	public class UserInterfaceInputDistributer
	{
		private UserInterfaceContext			m_Context;
		private Stack<UIEventHandler>			m_ExclusiveEventHandler = new Stack<UIEventHandler>();
		
		public UserInterfaceInputDistributer( UserInterfaceContext a_Context )
		{
			m_Context = a_Context;
		}
		
		public EInputHandled HandleInput( InputData a_Data )
        {			
			int handledInput = 0;
		
			// Checks every EInputEvent value in order.
			for( int i=0; i < (int)EInputEvent.InputEvent_Max; i++ )
			{
				if( a_Data.HasInputEvent( (EInputEvent)i ) && 
					SendMessageForInputEvent( (EInputEvent)i ) == EInputHandled.Yes )
				{
					++handledInput;
				}
			}
			
			// Pointer moves are signalled but never count as handled; only click and alt-click
			// results do.
			if( SendPointerEvents( a_Data ) == true )
			{
				++handledInput;
			}
			
			if( handledInput > 0 )
			{
				return EInputHandled.Yes;
			}
			else if( a_Data.GetButtonEventCount() > 0 || m_ExclusiveEventHandler.Count == 0 )
			{
				return EInputHandled.No;
			}
			else
			{
				return EInputHandled.Yes;
			}
		}
		
		private EInputHandled SendMessageForInputEvent( EInputEvent a_ButtonType )
		{
			bool handled = SignalEvent( new UIInputEvent( a_ButtonType ) );
			
			return handled ? EInputHandled.Yes : EInputHandled.No;
		}
		
		private bool SignalEvent<EVENT_TYPE>( EVENT_TYPE a_Event ) where EVENT_TYPE : UIEventMessageBase
		{
			bool handled = false;

			if( m_ExclusiveEventHandler.Count == 0 )
			{
				m_Context.SignalEvent( a_Event );
				handled = a_Event.EventIsHandled;
			}
			else
			{
				//Signal event to exlusive handler
				m_ExclusiveEventHandler.Peek().SignalEvent( a_Event );
				// An exclusive handler is treated as consuming every event, whether or not it
				// marks the event handled.
				handled = true;
			}
			
			return handled;
		}
		
		private bool SendPointerEvents( InputData a_InputData )
		{
			Vector2 pointerPos = a_InputData.PointerPosition;
			// Flips y to turn a bottom-origin position into the top-origin one GUI coordinates
			// use, then scales to pixels. For example, (0.25, 0.75) on an 800 by 600 screen gives
			// (200, 150).
			pointerPos.y = 1.0f - pointerPos.y;
			
			//Map to absolute screen space. We intentionally want the inverted astpect ratio
			Vector2 absScreenPos = Vector2.Scale( pointerPos, m_Context.ScreenSizeAbsolute );
			
			if( a_InputData.PointerMoved == true )
			{
				SignalEvent( new UIPointerMoveEvent( absScreenPos ) );
			}
			
			bool handled = false;
			
			if( a_InputData.HasInputEvent( EInputEvent.PointerClick ) == true )
			{
				if( SignalEvent( new UIPointerEvent( EUIPointerEvent.Click, absScreenPos ) ) == true )
				{
					handled = true;
				}	
			}
			
			if( a_InputData.HasInputEvent( EInputEvent.PointerAltClick ) == true )
			{
				if( SignalEvent( new UIPointerEvent( EUIPointerEvent.AltClick, absScreenPos ) ) == true )
				{
					handled = true;
				}
			}
			
			return handled;
		}
		
		public void RequestExclusiveInputEvents( UIEventHandler a_EventHandler )
		{
			m_ExclusiveEventHandler.Push( a_EventHandler );
		}
		
		public void ReleaseExclusiveInputEvents( UIEventHandler a_EventHandler  )
		{
			Assert.Check( m_ExclusiveEventHandler.Peek() == a_EventHandler, "Trying to release exclusive event handler that is not currently on top of the exclusive input handler stack" );
			m_ExclusiveEventHandler.Pop();
		}	
	}
}
