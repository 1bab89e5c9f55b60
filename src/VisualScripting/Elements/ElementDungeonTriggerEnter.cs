/*
 * Fires a boolean pulse when a non-trigger collider whose rigidbody carries the chosen tag enters
 * the assigned dungeon trigger volume. Assigning TargetVolume moves the enter callback from the
 * old volume to the new one. The callback pulses the output and calls QueueExecution, and OnUpdate
 * does no work.
 */
using UnityEngine;


using DalreDex.Dungeon.VisualScriptingPrimitives;

namespace DalreDex.VisualScripting.Elements
{
    [Element("Dungeon", "Dungeon Trigger Enter")]
    public class ElementDungeonTriggerEnter : ElementBaseGeneric<ElementDungeonTriggerEnter>
    {
        OutputGate m_TriggerEntered = null;
        OutputGate TriggerEntered
        {
            get{ return m_TriggerEntered; }
            set{ m_TriggerEntered = value; }
        }

        DungeonTriggerVolume m_TargetVolume = null;

        string m_RespondToTag = "Player";

        /// <summary>
        /// Writes through the exposed property run this setter. Reassigning the same volume is
        /// skipped, so the callback is not registered twice.
        /// </summary>
        DungeonTriggerVolume TargetVolume
        {
            get{ return m_TargetVolume; }
            set
            {
                if(m_TargetVolume != value)
                {
                    if(m_TargetVolume != null)
                    {
                         m_TargetVolume.DeregisterOnTriggerEnter(OnVolumeTriggerEnter);
                    }

                    m_TargetVolume = value;

                    if(m_TargetVolume != null)
                    {
                        m_TargetVolume.RegisterOnTriggerEnter(OnVolumeTriggerEnter);
                    }
                }
            }
        }

        protected override void CreateGates()
        {
            m_TriggerEntered = CreateOutputGate("Trigger Entered", typeof(bool));
        }

        protected override void OnFinishedLoadingStaticData()
        {
        }
        
        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[] 
            {
                ExposeProperty("TriggerEntered", true),
                ExposeProperty("TargetVolume", true),
                ExposeField("m_RespondToTag", true)
            };
        }

        protected override EElementUpdateResult OnUpdate()
        {
            return EElementUpdateResult.ExecutionFinished;
        }

        void OnVolumeTriggerEnter(Collider a_Other)
        {
            // Trigger colliders are skipped, and the tag must match on either the rigidbody or the
            // attached rigidbody.
            if(!a_Other.isTrigger && 
                (
                    (a_Other.rigidbody != null && a_Other.rigidbody.tag == m_RespondToTag ) ||
                    (a_Other.attachedRigidbody != null && a_Other.attachedRigidbody.tag == m_RespondToTag )
                ))
            {
                // A second enter before ResetPostPulseValue runs finds the gate already true, so
                // no new notification is sent.
                m_TriggerEntered.PulseValue(true);
                QueueExecution();
            }
        }
    }
}
