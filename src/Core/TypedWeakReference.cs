/*
 * Wraps WeakReference so a target can be held without being kept alive, asserting when a collected
 * target is accessed; the generic subclass returns the target already cast to TYPE.
 */
using System;
using UnityEngine;

namespace DalreDex.Core
{
  public class TypedWeakReferenceNonGeneric
    {
        protected WeakReference m_Reference;

        public TypedWeakReferenceNonGeneric(object a_Target)
        {
            m_Reference = new WeakReference(a_Target);
        }

        public object TargetGeneric
        {
            get
            {
                Assert.Check(IsAlive, "Trying to access a dead weak reference");
                return m_Reference.Target;
            }
        }

        public bool IsAlive
        {
            get
            {
                Assert.Check(m_Reference != null, "Trying to access a null WeakReference");
                return m_Reference.IsAlive;
            }
        }
    }
    public class TypedWeakReference< TYPE > : TypedWeakReferenceNonGeneric where TYPE : class
    {
        public TypedWeakReference(TYPE a_Target) : base(a_Target)
        {                
        }

        public TYPE Target
        {
            get
            {
                // The target can be collected right after this check, so the returned value can
                // still be null; read Target once into a local and test that local.
                Assert.Check(m_Reference.IsAlive, "Trying to access weak reference that has already been destroyed");
                return m_Reference.Target as TYPE;
            }
        }
    }
}
