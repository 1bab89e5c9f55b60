/*
 * Base of all UI event messages: it carries a routing type fixed at construction, a handled flag
 * that handlers set to stop Bubbling and Single delivery, and a flag that lets the message reach
 * handlers with event handling disabled.
 */
namespace DalreDex.UserInterface.Events
{
	public class UIEventMessageBase
	{
		public enum EEventMessageType
		{
			Single,
			Bubbling,
			Broadcast
		}

		public UIEventMessageBase(EEventMessageType a_Type)
		{
			m_EventMessageType = a_Type;
		}

		public bool EventIsHandled
		{
			get { return m_EventIsHandled; }
			set { m_EventIsHandled = value; }
		}

		public bool IgnoreEventHandlingEnabledStatus
		{
			get { return m_IgnoreEventHandlingEnabledStatus; }
			protected set { m_IgnoreEventHandlingEnabledStatus = value; }
		}

		public EEventMessageType MessageType
		{
			get { return m_EventMessageType; }
		}

		private bool m_EventIsHandled;
		private bool m_IgnoreEventHandlingEnabledStatus;
		private EEventMessageType m_EventMessageType;
	}
}
