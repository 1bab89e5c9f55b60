/*
 * Dispatches messages to handlers chosen by the message's compile-time type. A subscriber owns a
 * SignalLink that holds its delegate, while the signallers keep only weak references to links. As
 * a result, a link that is collected or Reset stops receiving messages and is pruned the next time
 * its message type is signalled. MessageSignaller allows one handler per message type, and
 * MultiMessageSignaller keeps a list of handlers per type. Subscribers must keep their SignalLink
 * referenced for as long as they want messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.Core.Signal
{
    public class MessageSignaller
    {
        /// <summary>
        /// Keyed by typeof(MESSAGE) taken from the generic argument, so
        /// Signal&lt;Base&gt;(derivedInstance) reaches the Base handler while Signal&lt;Derived&gt;
        /// does not.
        /// </summary>
        private Dictionary<Type, TypedWeakReference<SignalLink>> m_SignalLinkDictionary = new Dictionary<Type,TypedWeakReference<SignalLink>>();


        public MessageSignaller()
        {
        }

        public void Link<MESSAGE>(ref SignalLink a_SignalLink, MessageSignalDelegate<MESSAGE> a_Functor) where MESSAGE : class
        {
            // The link must be unused, because SetData asserts that its delegate is still null.
            Assert.Check(!HasHandlerForType<MESSAGE>(), "Handler for this message type was already linked");
            a_SignalLink.SetData(a_Functor);
            m_SignalLinkDictionary.Add(typeof(MESSAGE), new TypedWeakReference<SignalLink>(a_SignalLink));
        }

        public void Unlink<MESSAGE>()
        {
            Debug.Log(@"MessageSignaller::Unlink is untested");
            TypedWeakReference<SignalLink> signalLink;
            bool success = m_SignalLinkDictionary.TryGetValue(typeof(MESSAGE), out signalLink);
            Assert.Check(success, "Unable to unlink a message type that has not been linked");
            m_SignalLinkDictionary.Remove(typeof(MESSAGE));
            // Clearing the delegate lets the same SignalLink be passed to Link again.
            if (signalLink.IsAlive)
            {
                signalLink.Target.Reset();
            }
        }

        public void Signal<MESSAGE>(MESSAGE a_Message) where MESSAGE : class
        {
            TypedWeakReference<SignalLink> wrSignalLink;
            if (m_SignalLinkDictionary.TryGetValue(typeof(MESSAGE), out wrSignalLink))
            {
                // Dead or reset links are dropped lazily here, so a handler whose link was Reset
                // is removed on its first unanswered signal.
                if (wrSignalLink.IsAlive && wrSignalLink.Target.IsValidLink())
                {
                    MessageSignalDelegate<MESSAGE> callback = wrSignalLink.Target.GetData<MESSAGE>();
                    callback(a_Message);
                }
                else
                {
                    m_SignalLinkDictionary.Remove( typeof(MESSAGE) );
                }
            }
        }

        public bool HasHandlerForType<MESSAGE>()
        {
            return m_SignalLinkDictionary.ContainsKey(typeof(MESSAGE));
        }
    }

    /// <summary>
    /// This class allows linking multiple weak references, per message type
    /// </summary>
    public partial class MultiMessageSignaller
    {
        /// <summary>
        /// Holds one list per message type; ISignalList lets the dictionary store lists for
        /// different MESSAGE types as a single value type.
        /// </summary>
        private class SignalList<MESSAGE> : ISignalList where MESSAGE : class
        {
            public List<WeakReference>  m_SignalLinkList = new List<WeakReference>();
        }

        private Dictionary<Type, ISignalList>  m_SignalLinkDictionary = new Dictionary<Type, ISignalList>();

        public MultiMessageSignaller()
        {
        }

        /// <summary>
        /// Entries are appended, so handlers run in link order. Passing the same SignalLink twice
        /// fails in SetData.
        /// </summary>
        public void Link<MESSAGE>(ref SignalLink a_SignalLink, MessageSignalDelegate<MESSAGE> a_Functor) where MESSAGE : class
        {
            a_SignalLink.SetData(a_Functor);

            ISignalList obj;
            if (m_SignalLinkDictionary.TryGetValue(typeof(MESSAGE), out obj))
            {
                SignalList<MESSAGE> signalList = obj as SignalList<MESSAGE>;
                signalList.m_SignalLinkList.Add(new WeakReference(a_SignalLink));
            }
            else
            {
                SignalList<MESSAGE> signalList = new SignalList<MESSAGE>();
                signalList.m_SignalLinkList.Add( new WeakReference(a_SignalLink));
                m_SignalLinkDictionary.Add(typeof(MESSAGE), signalList);
            }
        }

        public void Unlink<MESSAGE>(ref SignalLink a_SignalLink) where MESSAGE : class
        {
            Assert.Check(a_SignalLink.IsValidLink(), "Trying to unlink an invalid signal link");

            ISignalList listObject;
            bool found = m_SignalLinkDictionary.TryGetValue(typeof(MESSAGE), out listObject);
            Assert.Check(found, "Could not find Signal List to unlink signal link from");

            SignalList<MESSAGE> signalList = listObject as SignalList<MESSAGE>;
            SignalLink localLinkReference = a_SignalLink;
            // Links are matched by reference on the link object, and RemoveAll then removes every
            // entry pointing to that link.
            Assert.Check(signalList.m_SignalLinkList.Find(obj => obj.Target == localLinkReference) != null, "Could not unlink signal link as it is not present in the signal list");
                
            signalList.m_SignalLinkList.RemoveAll(obj => obj.Target == localLinkReference);
            
            // The link is cleared only after removal, so it can be reused with Link.
            a_SignalLink.Reset();
        }

        public void Signal<MESSAGE>(MESSAGE a_Message) where MESSAGE : class
        {
            ISignalList listObject;
            if (m_SignalLinkDictionary.TryGetValue(typeof(MESSAGE), out listObject))
            {
                bool removeSomething = false;
                SignalList<MESSAGE> signalList = listObject as SignalList<MESSAGE>;
                // Handlers are called while the list is being enumerated, and List enumeration
                // throws if the list changes, so a handler must not Link or Unlink this message
                // type during its call.
                foreach(WeakReference wr in signalList.m_SignalLinkList)
                {
                    if (wr.IsAlive)
                    {
                        SignalLink signalLink = wr.Target as SignalLink;
                        if (signalLink.IsValidLink())
                        {
                            MessageSignalDelegate<MESSAGE> callback = signalLink.GetData<MESSAGE>();
                            callback(a_Message);
                        }
                        else
                        {
                            removeSomething = true;
                        }
                    }
                    else
                    {
                        removeSomething = true;
                    }
                }

                // Removal waits until after the loop for the same reason, and it repeats the
                // alive-and-valid test instead of tracking indexes.
                if (removeSomething)
                {
                    signalList.m_SignalLinkList.RemoveAll(obj => !(obj.IsAlive && (obj.Target as SignalLink).IsValidLink()));
                }
            }
        }
    }

    /// <summary>
    /// Holds the handler delegate as an object, so one link type can carry a MessageSignalDelegate
    /// for any message type. Because the signallers hold only weak references, the subscriber's own
    /// reference is what keeps the link alive.
    /// </summary>
    public class SignalLink
    {
        private object m_Functor;

        public SignalLink()
        {
        }

        public void SetData<MESSAGE>(MessageSignalDelegate<MESSAGE> a_Functor) where MESSAGE : class
        {
            Assert.Check(m_Functor == null, "Unable to set data on signal link. Signal link already in use");
            m_Functor = a_Functor;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the stored delegate is for another message type,
        /// and it returns null after Reset.
        /// </summary>
        public MessageSignalDelegate<MESSAGE> GetData<MESSAGE>() where MESSAGE : class
        {
            return (MessageSignalDelegate<MESSAGE>)m_Functor;
        }

        public void Reset()
        {
            m_Functor = null;
        }

        public bool IsValidLink()
        {
            return m_Functor != null;
        }
    }
}
