/*
 * A bubbling input message that carries the input button it reports; the button cannot change
 * after construction.
 */
using DalreDex.InputSystem;

namespace DalreDex.UserInterface.Events
{
	public class UIInputEvent : UIInputEventBase
	{
		public UIInputEvent(EInputEvent a_Button)
		{
			Button = a_Button;
		}

		public EInputEvent Button
		{
			get;
			private set;
		}
	}
}
