/*
 * Counts the non-trigger colliders inside a dungeon trigger volume whose rigidbody carries a
 * chosen tag, and publishes that count as an int on an output gate. Assigning TargetVolume moves
 * the enter and exit callbacks to the new volume. Initialize rebuilds the list from what the
 * volume already holds, and each later enter or exit report adjusts a per-collider count. The gate
 * is rewritten only when a collider joins or leaves the list, and OnUpdate does no work.
 */
using UnityEngine;

using System.Collections.Generic;

using DalreDex.Dungeon.VisualScriptingPrimitives;

namespace DalreDex.VisualScripting.Elements
{
    [Element("Dungeon", "Dungeon Trigger Contains")]
    public class ElementDungeonTriggerContains : ElementBaseGeneric<ElementDungeonTriggerContains>
    {
        private OutputGate m_OutputNumObjectsContained;

        private DungeonTriggerVolume m_TargetVolume;

        private string m_RespondToTag = "Player";

        /// <summary>
        /// Pairs a collider with how many enter reports are still unmatched by exits, so a collider
        /// reported twice is still counted once.
        /// </summary>
        private class ColliderEntry
        {
            public Collider m_Collider;
            public int m_TimesReported;
        };

        private List<ColliderEntry> m_ObjectsInTrigger = new List<ColliderEntry>();

        /// <summary>
        /// Writes through the exposed value run this setter. Assigning the same volume again is
        /// skipped, so each callback stays registered once.
        /// </summary>
        private DungeonTriggerVolume TargetVolume
        {
            get
            {
                return m_TargetVolume;
            }
            set
            {
                if(m_TargetVolume != value)
                {
                    if(m_TargetVolume != null)
                    {
                         m_TargetVolume.DeregisterOnTriggerEnter(OnVolumeTriggerEnter);
                         m_TargetVolume.DeregisterOnTriggerExit(OnVolumeTriggerExit);
                    }

                    m_TargetVolume = value;

                    if(m_TargetVolume != null)
                    {
                        m_TargetVolume.RegisterOnTriggerEnter(OnVolumeTriggerEnter);
                        m_TargetVolume.RegisterOnTriggerExit(OnVolumeTriggerExit);
                    }
                }
            }
        }

        protected override void CreateGates()
        {
            m_OutputNumObjectsContained = CreateOutputGate("Trigger Entered", typeof(int));
        }

        public override void Initialize()
        {
            base.Initialize();

            m_ObjectsInTrigger.Clear();

            if(m_TargetVolume != null)
            {
                IEnumerable<Collider> objectsContained = m_TargetVolume.GetContainedObjects();

                foreach(Collider collider in objectsContained)
                {
                    if(ShouldRespondTo(collider))
                    {
                        ColliderEntry entry = GetColliderEntryForCollider(collider);
                        // Seeds each collider already inside with one outstanding report. A
                        // collider listed twice reuses its entry and stays at 1.
                        entry.m_TimesReported = 1;
                    }
                }

                UpdateOutputGate();
            }
        }
        
        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[] 
            {
                ExposeField("m_OutputNumObjectsContained", "Number Of Objects In Trigger", true),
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
            if(ShouldRespondTo(a_Other))
            {
                ColliderEntry entry = GetColliderEntryForCollider(a_Other);
                entry.m_TimesReported++;

                // Only the first report changes membership. Enter, enter, exit gives counts 1, 2,
                // 1, and the gate updates only on the first enter.
                if(entry.m_TimesReported == 1)
                {
                    UpdateOutputGate();
                }
            }
        }

        bool ShouldRespondTo(Collider a_Other)
        {
            // Trigger colliders are ignored. A tag match on either the collider's rigidbody or its
            // attached rigidbody is enough.
            return !a_Other.isTrigger &&
                ((a_Other.rigidbody != null && a_Other.rigidbody.tag == m_RespondToTag ) || (a_Other.attachedRigidbody != null && a_Other.attachedRigidbody.tag == m_RespondToTag));
        }

        void OnVolumeTriggerExit(Collider a_Other)
        {
            if(ShouldRespondTo(a_Other))
            {
                ColliderEntry entry = GetColliderEntryForCollider(a_Other);
                entry.m_TimesReported--;

                // An exit for a collider with no entry creates one at 0, takes it to -1 and
                // removes it, so the count does not change.
                if(entry.m_TimesReported <= 0)
                {
                    m_ObjectsInTrigger.Remove(entry);

                    UpdateOutputGate();
                }
            }
        }

        void UpdateOutputGate()
        {
            // The gate only notifies connected inputs when the count differs from the stored one.
            m_OutputNumObjectsContained.SetValue(m_ObjectsInTrigger.Count);
            QueueExecution();
        }

        ColliderEntry GetColliderEntryForCollider( Collider a_Collider )
        {
            // This is a linear search. A miss adds a new entry at 0, so every call leaves the
            // collider in the list, and the caller must set or raise its count.
            ColliderEntry entry = m_ObjectsInTrigger.Find( obj => {
                return obj.m_Collider == a_Collider;
            });

            if(entry == null)
            {
                entry = new ColliderEntry();
                entry.m_Collider = a_Collider;
                entry.m_TimesReported = 0;

                m_ObjectsInTrigger.Add(entry);
            }

            return entry;
        }
    }
}
