/*
 * A Broadcast message telling every element to reload its layout, which also reaches elements
 * whose event handling is disabled.
 */
namespace DalreDex.UserInterface.Events
{
	public class UIEventReloadLayoutData : UIEventMessageBase
	{
		public UIEventReloadLayoutData() : base(EEventMessageType.Broadcast)
		{
			IgnoreEventHandlingEnabledStatus = true;
		}
	}
}
