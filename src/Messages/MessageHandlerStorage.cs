/*
 * Wraps a typed handler delegate behind the untyped IMessageHandlerStorage interface so handlers
 * for different message types share one table.
 */
namespace DalreDex.Messages
{
  public class MessageHandlerStorage<MESSAGETYPE> : IMessageHandlerStorage
    where MESSAGETYPE : MessageBase
  {
    private MessageHandler<MESSAGETYPE> m_MessageHandlerDelegate;

    public MessageHandlerStorage(MessageHandler<MESSAGETYPE> a_MessageHandler)
    {
      m_MessageHandlerDelegate = a_MessageHandler;
    }

    public void HandleMessage(MessageBase a_Message)
    {
      // A message that is not a MESSAGETYPE makes this cast throw.
      MESSAGETYPE message = (MESSAGETYPE)a_Message;
      m_MessageHandlerDelegate(message);
    }
  }
}
