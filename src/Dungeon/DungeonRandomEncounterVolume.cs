using DalreDex.Core;
using DalreDex.Dungeon.Messages;
using DalreDex.Saving;
using DalreDex.StaticData;
using DalreDex.Utility;
using UnityEngine;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// Class which triggers random encounters when the player moves into the volume
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class DungeonRandomEncounterVolume : DungeonObjectComponent
    {
        /// <summary>
        /// Returns the priority of this volume
        /// </summary>
        public int Priority { get { return m_Priority; } private set { m_Priority = value; } }

        /// <summary>
        /// Returns the ID of the encounter settings
        /// </summary>
        public ERandomEncounterTypeID EncounterSettingsID
        {
            get
            {
                // parse the string value if we have not already done so
                if (!m_EncounterParsed)
                {
                    m_EncounterSettingsID = (ERandomEncounterTypeID)StringParser.ParseEnum(typeof(ERandomEncounterTypeID), m_RandomEncounterTypeName);
                    m_EncounterParsed = true;
                }

                return m_EncounterSettingsID;
            }
        }

        /// <summary>
        /// Called when this component is toggled active
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();

            // check that this collider is actually a trigger
            Assert.Check(collider.isTrigger, "Dungeon Random Encounter volume with name " + gameObject.name + " is not marked as a trigger volume");
        }

        /// <summary>
        /// Called when the player enters this volume
        /// </summary>
        private void OnTriggerEnter(Collider a_Other)
        {
            if (IsPlayerCollider(a_Other))
            {
                AttachedDungeonObject.AttachedDungeonManager.DungeonMessageSignaller.Signal(new PlayerEnteredRandomEncounterVolumeMessage(this));
            }
        }

        /// <summary>
        /// Called when the player exits this volume
        /// </summary>
        private void OnTriggerExit(Collider a_Other)
        {
            if (IsPlayerCollider(a_Other))
            {
                AttachedDungeonObject.AttachedDungeonManager.DungeonMessageSignaller.Signal(new PlayerExitedRandomEncounterVolumeMessage(this));
            }
        }

        /// <summary>
        /// Returns whether or not the other collider owned by the player
        /// </summary>
        /// <param name="a_Other">The collider to check</param>
        /// <returns>Whether or not the other collider is owned by a player, will return false if the other collider is a volume</returns>
        private bool IsPlayerCollider(Collider a_Other)
        {
            // Other trigger volumes are excluded. The player is recognised by the tag on its
            // rigidbody, either its own or the attached one.
            return !a_Other.isTrigger && ((a_Other.rigidbody != null && a_Other.rigidbody.tag == PLAYER_TAG) || (a_Other.attachedRigidbody != null && a_Other.attachedRigidbody.tag == PLAYER_TAG));
        }

        /// <summary>
        /// Nothing is saved, because priority and type come from the scene and do not change at
        /// runtime.
        /// </summary>
        protected override void SerializeData(SavableObjectSerializer a_Serializer)
        {
            // we don't need to serialize anything since nothing changes at runtime
        }

        #region Member vars and properties
        /// <summary>
        /// The priority of this volume
        /// </summary>
        [SerializeField]
        private int m_Priority = 0;

        /// <summary>
        /// Name of the random encounter data type we should use
        /// </summary>
        [SerializeField]
        string m_RandomEncounterTypeName = ERandomEncounterTypeID.NoEncounters.ToString();

        /// <summary>
        /// Whether or not the encounter settings for this volume has been parsed
        /// </summary>
        private bool m_EncounterParsed = false;

        /// <summary>
        /// The parsed encounter settings ID
        /// </summary>
        private ERandomEncounterTypeID m_EncounterSettingsID = ERandomEncounterTypeID.NoEncounters;

        /// <summary>
        /// Player tag
        /// </summary>
        private const string PLAYER_TAG = "Player";
        #endregion
    }
}
