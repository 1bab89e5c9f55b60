/*
 * Non-generic message handling contract and a typed message handler delegate.
 */
using UnityEngine;

namespace DalreDex.Messages {
    public interface IMessageHandlerStorage {
        void HandleMessage(MessageBase a_Message);
    }

    public delegate void MessageHandler<MESSAGETYPE>(MESSAGETYPE a_Message);
}
