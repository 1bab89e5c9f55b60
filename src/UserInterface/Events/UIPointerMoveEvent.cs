/*
 * A bubbling message carrying only the pointer's new position, with no pointer event kind.
 */
using UnityEngine;

namespace DalreDex.UserInterface.Events
{
	public class UIPointerMoveEvent : UIInputEventBase
	{
		public UIPointerMoveEvent(Vector2 a_PointerPosition)
		{
			PointerPosition = a_PointerPosition;
		}

		public Vector2 PointerPosition
		{
			get;
			private set;
		}
	}
}
