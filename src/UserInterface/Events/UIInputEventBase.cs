/*
 * Shared base that makes every input message Bubbling, so delivery stops at the first child
 * subtree that handles it.
 */
namespace DalreDex.UserInterface.Events
{
	public class UIInputEventBase : UIEventMessageBase
	{
		public UIInputEventBase() : base(EEventMessageType.Bubbling)
		{
		}
	}
}
