/*
 * Keeps a live set of the colliders inside this object's trigger collider and forwards Unity's
 * enter and exit callbacks to handler lists that other code registers. OnTriggerEnter and
 * OnTriggerExit update the set first and then call each handler in registration order, so a
 * handler that reads GetContainedObjects already sees the change. Deactivation empties the set
 * without calling exit handlers, and destruction empties everything.
 */
using UnityEngine;
using System.Collections;
using DalreDex.Core;
using System.Collections.Generic;
using DalreDex.Saving;

namespace DalreDex.Dungeon.VisualScriptingPrimitives
{
    public class DungeonTriggerVolume : DungeonObjectComponent
    {
        public delegate void OnTriggerEventHandler( Collider a_Other );

        /// <summary>
        /// Handler lists are plain lists walked with foreach, so a handler must not register or
        /// deregister on this volume while it is being called, because the list enumerator throws
        /// when the list changes mid-walk.
        /// </summary>
        private List< OnTriggerEventHandler > m_OnTriggerEnterList = new List<OnTriggerEventHandler>();
        private List< OnTriggerEventHandler > m_OnTriggerLeftList = new List< OnTriggerEventHandler >();
        private List<Collider> m_ContainedColliders = new List< Collider >();

        //-------------------------//

        // DungeonObjectComponent hooks
        protected override void Initialize()
        {
            // Making the collider a trigger is what makes Unity send OnTriggerEnter and
            // OnTriggerExit here instead of resolving physical collisions.
            collider.isTrigger = true;
        }

        /// <summary>
        /// Writes nothing, so neither the contained colliders nor the registered handlers go into
        /// saved data.
        /// </summary>
        protected override void SerializeData( SavableObjectSerializer a_Serializer )
        {
        }

        protected override void OnComponentDestroyed()
        {
            m_OnTriggerEnterList.Clear();
            m_OnTriggerLeftList.Clear();
            m_ContainedColliders.Clear();
        }

        /// <summary>
        /// Hands out the live list rather than a copy, so its contents change as colliders enter
        /// and leave.
        /// </summary>
        public IEnumerable< Collider > GetContainedObjects()
        {
            return m_ContainedColliders;
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            // Colliders still inside are dropped silently here, and no exit handler runs for them.
            m_ContainedColliders.Clear();
        }

        protected void OnTriggerEnter( Collider a_Other )
        {
            // Enter and exit must alternate for each collider; the assertions flag a second enter,
            // or an exit with no enter before it.
            Assert.Check( !m_ContainedColliders.Contains( a_Other ) 
                , "Got a collider trying to enter a trigger that is already inside the trigger volume. Volume: " + gameObject.name + " Trigger: " + a_Other.name );

            m_ContainedColliders.Add( a_Other );

            foreach( OnTriggerEventHandler enterHandler in m_OnTriggerEnterList )
            {
                enterHandler( a_Other );
            }
        }

        protected void OnTriggerExit( Collider a_Other )
        {
            Assert.Check( m_ContainedColliders.Contains( a_Other )
                , "Got a collider trying to exit a trigger that is not currently inside the trigger volume. Volume: " + gameObject.name + " Trigger: " + a_Other.name );

            m_ContainedColliders.Remove( a_Other );

            foreach( OnTriggerEventHandler leaveHandler in m_OnTriggerLeftList )
            {
                leaveHandler( a_Other );
            }
        }

        public void RegisterOnTriggerEnter( OnTriggerEventHandler a_Handler )
        {
            // Each handler may sit in a list once; registering a duplicate or deregistering an
            // unknown handler trips an assertion.
            Assert.Check( !m_OnTriggerEnterList.Contains( a_Handler ), "Could not register OnTriggerEnter handler Handler already registered" );
            m_OnTriggerEnterList.Add( a_Handler );
        }

        public void DeregisterOnTriggerEnter( OnTriggerEventHandler a_Handler )
        {
            Assert.Check( m_OnTriggerEnterList.Contains( a_Handler ), "Could not unregister OnTriggerEnter handler  Handler not registered" );
            m_OnTriggerEnterList.Remove( a_Handler );
        }

        public void RegisterOnTriggerExit( OnTriggerEventHandler a_Handler )
        {
            Assert.Check( !m_OnTriggerLeftList.Contains( a_Handler ), "Could not register OnTriggerLeft handler Handler already registered" );
            m_OnTriggerLeftList.Add( a_Handler );
        }

        public void DeregisterOnTriggerExit( OnTriggerEventHandler a_Handler )
        {
            Assert.Check( m_OnTriggerLeftList.Contains( a_Handler ), "Could not unregister OnTriggeLeft handler  Handler not registered" );
            m_OnTriggerLeftList.Remove( a_Handler );
        }
    }
}
