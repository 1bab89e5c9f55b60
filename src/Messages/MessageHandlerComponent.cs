using UnityEngine;
using System.Collections.Generic;
using System;

namespace DalreDex.Messages
{
  /// <summary>
  /// Component that lets other objects register one handler per message type. Sending a message looks up the handler
  /// registered for the message's exact type and invokes it; sending a message with no registered handler throws.
  /// </summary>
  public class MessageHandlerComponent : MonoBehaviour
  {
    private Dictionary<Type, IMessageHandlerStorage> m_RegisteredHandlerTable = new Dictionary<Type, IMessageHandlerStorage>();

    public MessageHandlerComponent()
    {
    }

    /// <summary>
    /// The key passed in is a_MessageType, not MESSAGETYPE, so the two must name the same type or
    /// the cast in storage fails.
    /// </summary>
    public void RegisterMessageHandler<MESSAGETYPE>(Type a_MessageType, MessageHandler<MESSAGETYPE> a_MessageHandler)
      where MESSAGETYPE : MessageBase
    {     
      // Only one handler is allowed per type; re-registering requires deregistering first.
      if (m_RegisteredHandlerTable.ContainsKey(a_MessageType))
      {
        throw new System.ArgumentException("MessageType has already been registered to this message handler " + a_MessageType.ToString());
      }

      IMessageHandlerStorage handlerStorage = new MessageHandlerStorage<MESSAGETYPE>(a_MessageHandler);
      m_RegisteredHandlerTable.Add(a_MessageType, handlerStorage);
    }

    public void DeregisterMessageHandler<MESSAGETYPE>(Type a_MessageType)
    {
      m_RegisteredHandlerTable.Remove(a_MessageType);
    }

    public void SendMessage(MessageBase a_Message)
    {
      // Lookup uses the exact runtime type, so a handler registered for a base type never receives
      // subclasses.
      var messageType = a_Message.GetType();

      IMessageHandlerStorage handlerStorage;
      
      if (m_RegisteredHandlerTable.TryGetValue(messageType, out handlerStorage))
      {
        handlerStorage.HandleMessage(a_Message);
      }
      else
      {      
        // Sending an unhandled message is treated as an error, not ignored.
        throw new System.Exception("No handler associated with message type " + messageType.ToString());
      }
    }
  }
}
