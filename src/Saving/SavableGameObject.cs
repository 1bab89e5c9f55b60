/*
 * Saves and restores one game object's world position, rotation, local scale and every
 * SavableComponent on it through a SavableObjectSerializer, with one code path for both
 * directions. SaveState and RestoreState both run SerializeComponents. It writes or reads the
 * transform, then any subclass data from SerializeObject, then each component behind a header that
 * ties its data to that component. RestoreState keeps the object header. OnSaveStateRestored must
 * run after it, because it uses that header to re-attach the object to its saved parent before
 * subclasses and components finish their own restore.
 */
using DalreDex.Core;
using DalreDex.Dungeon;
using DalreDex.Core.Serialization;
using UnityEngine;
using System;

namespace DalreDex.Saving
{
    public class SavableGameObject : MonoComponent
    {
        /// <summary>
        /// Identifies this object across saves. FindSavableGameObjectInSceneByGuid and the level
        /// state entries match on its value, not on the instance.
        /// </summary>
        [SerializeField]
        private SavableGameObjectGuid m_SaveObjectID;
        /// <summary>
        /// Set by RestoreState. RestoreTransformParent reads it and asserts that it is not null, so
        /// OnSaveStateRestored needs a RestoreState call first.
        /// </summary>
        private SavableObjectHeader m_LastRestoredHeader;

        public SavableGameObjectGuid SaveObjectID
        {
            get { return m_SaveObjectID; }
        }

        [SerializeField]
        private ESaveType m_SaveType = ESaveType.DungeonPersistent;

        [SerializeField]
        private string m_PrefabPath = String.Empty;

        public ESaveType SaveType
        {
            get { return m_SaveType; }
        }

        public string PrefabPath
        {
            get { return m_PrefabPath; }
        }

        /// <summary>
        /// Gives the object a fresh GUID when it has none or holds the empty GUID, so objects
        /// placed in a scene get an ID before they are saved. A valid ID is left alone.
        /// </summary>
        private void OnDrawGizmos()
        {
			if (m_SaveObjectID == null || !m_SaveObjectID.IsValidGuid())
			{
				Debug.LogWarning("Creating GUID for gameobject " + gameObject.name);
				m_SaveObjectID = new SavableGameObjectGuid();
			}
        }

        public void SetSaveType(ESaveType a_SaveType)
        {
            m_SaveType = a_SaveType;
        }

        public void SaveState(SavableObjectSerializer a_ObjectSerializer, ESaveType a_SaveType)
        {
            SerializeComponents(a_ObjectSerializer, a_SaveType);
        }

        public void RestoreState(SavableObjectSerializer a_ObjectSerializer, SavableObjectHeader a_ObjectHeader, ESaveType a_SaveType)
        {
            m_LastRestoredHeader = a_ObjectHeader;
            SerializeComponents(a_ObjectSerializer, a_SaveType);
        }

        /// <summary>
        /// The order must be the same on write and on read: transform, subclass data, then
        /// components in GetComponents order. The stream holds no lengths, so nothing can be
        /// skipped.
        /// </summary>
        private void SerializeComponents(SavableObjectSerializer a_Serializer, ESaveType a_SaveType)
        {
            SerializeTransform(a_Serializer);
            SerializeObject(a_Serializer);

            SavableComponent[] savableComponents = GetSavableComponents();
            foreach (var savableComponent in savableComponents)
            {
                bool isValidComponentHeader = true;
                SavableComponentHeader componentHeader = null;
				// On read, each component header is checked first against the component at the
				// same position.
				if (a_Serializer.SerializationState == ESerializerState.Read)
				{
					// Relies on Serialize filling the null header from the stream when reading, so
					// the header can be checked against this component.
					a_Serializer.Serialize(ref componentHeader);
					isValidComponentHeader = componentHeader.IsValidForComponent(savableComponent);
					Assert.Check(isValidComponentHeader, "Found invalid header for component " + savableComponent.GetType());
				}
                else if (a_Serializer.SerializationState == ESerializerState.Write)
                {
                    componentHeader = SavableComponentHeader.CreateHeaderForComponent(savableComponent);
                    a_Serializer.Serialize(ref componentHeader);
                }

                // A header that belongs to another of this object's components, saved in another
                // order, is read into that component, so the stream stays in step. The data of a
                // component the object no longer holds is still left unread: its length is not
                // stored.
                if (isValidComponentHeader)
                {
                    savableComponent.SerializeComponent(a_Serializer, componentHeader, a_SaveType);
                }
                else
                {
                    SavableComponent headerComponent = Array.Find(savableComponents, a_Component => componentHeader.IsValidForComponent(a_Component));
                    if (headerComponent != null)
                    {
                        headerComponent.SerializeComponent(a_Serializer, componentHeader, a_SaveType);
                    }
                }
            }
        }

        /// <summary>
        /// Each value is passed by ref and then assigned back. On write it goes back unchanged; on
        /// read it takes the loaded value. Position and rotation are world space, while scale is
        /// local.
        /// </summary>
        private void SerializeTransform(SavableObjectSerializer a_Serializer)
        {
            Vector3 position = transform.position;
            a_Serializer.Serialize(ref position);
            transform.position = position;

            Quaternion rotation = transform.rotation;
            a_Serializer.Serialize(ref rotation);
            transform.rotation = rotation;

            Vector3 scale = transform.localScale;
            a_Serializer.Serialize(ref scale);
            transform.localScale = scale;
        }

        /// <summary>
        /// Override this to write and read extra per-object data. It runs between the transform and
        /// the components, so an override must handle the same fields in the same order in both
        /// directions.
        /// </summary>
        protected virtual void SerializeObject(SavableObjectSerializer a_Serializer)
        {
        }

		public void GenerateNewSavableGUID()
		{
			m_SaveObjectID.GenerateNewID();
		}

        private SavableComponent[] GetSavableComponents()
        {
            return base.GetComponents<SavableComponent>();
        }

        /// <summary>
        /// Runs only after every object in the load has been restored, so a parent that is created
        /// later in the same load can still be found by its GUID.
        /// </summary>
        public void OnSaveStateRestored()
        {
            RestoreTransformParent();

            OnObjectSaveStateRestored();

            SavableComponent[] savableComponents = GetSavableComponents();
            foreach (var savableComponent in savableComponents)
            {
                savableComponent.OnSaveStateRestored();
            }
        }

        protected virtual void OnObjectSaveStateRestored()
        {
        }

        /// <summary>
        /// Does nothing when the saved parent ID is invalid, which means the object had no savable
        /// parent when it was saved. Otherwise the object must be a DungeonObject, because the
        /// parent is looked up through its dungeon manager.
        /// </summary>
        private void RestoreTransformParent()
        {
            Assert.Check(m_LastRestoredHeader != null, "Could not restore savable object transform parent state. No LastRestoredHeader available");
            if (m_LastRestoredHeader.ParentObjectID != SavableGameObjectGuid.Invalid)
            {
                DungeonObject dungeonObject = this as DungeonObject;
                Assert.Check(dungeonObject != null, "SavableGameObject is not a dungeon object");

                SavableGameObject parentSaveObject = dungeonObject.AttachedDungeonManager.SavedDungeonObjectManager.FindSavableGameObjectInSceneByGuid(m_LastRestoredHeader.ParentObjectID);
                Assert.Check(parentSaveObject != null, "Could not restore savable object transform parent state. Could not find parent by guid");
                // Setting the parent this way keeps the world position and rotation that were
                // already loaded; the loaded local scale is applied again afterwards.
                Vector3 localScale = transform.localScale;
                transform.parent = parentSaveObject.transform;
                transform.localScale = localScale;
            }
        }
    }
}
