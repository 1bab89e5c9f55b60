using UnityEngine;

namespace DalreDex
{
    /// <summary>
    /// Attach to a GameObject with a trigger collider to let other code subscribe to its trigger
    /// enters.
    /// </summary>
    public class HookableGameObject : MonoBehaviour
    {
        // Example of delegate for trigger enter, works with any which return void and takes 1 argument which is a collider
        public delegate void OnTriggerEnterEventHandler(Collider a_Other);
        /// <summary>
        /// Initialised with an empty delegate so raising it without subscribers does not throw.
        /// </summary>
        public event OnTriggerEnterEventHandler OnTriggerEnterEvent = delegate(Collider a) { };
        
        protected void OnTriggerEnter(Collider a_Other)
        {
            OnTriggerEnterEvent(a_Other);
        }
    }
}
