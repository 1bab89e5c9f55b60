/*
 * A bubbling message for one pointer event kind at a screen position; pointer handlers use the
 * position to check that it falls inside their element.
 */
using DalreDex.UserInterface.Core;

using UnityEngine;

namespace DalreDex.UserInterface.Events
{
	public class UIPointerEvent : UIInputEventBase
	{
		public UIPointerEvent(EUIPointerEvent a_PointerEvent, Vector2 a_PointerPosition)
		{
			PointerEvent = a_PointerEvent;
			PointerPosition = a_PointerPosition;
		}

		public EUIPointerEvent PointerEvent
		{
			get;
			private set;
		}

		public Vector2 PointerPosition
		{
			get;
			private set;
		}
	}
}
