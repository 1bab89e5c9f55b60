/*
 * Keeps the marked fields of a target object in step with a config prefab loaded from Resources.
 * The constructor loads the prefab, copies its RTTweakField values into the target, and then
 * instantiates a scene copy whose config component is bound back to this object, so edits to that
 * copy can be pulled in through UpdateFieldsFromSceneObject. Fields are matched by name through
 * reflection, public or not, and must have the same type on both sides. Destroy removes the scene
 * copy; the target keeps the values it last received.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using System.Reflection;

namespace DalreDex.Core.RealTimeTweak {
    public class RTTweakable<CONFIG_TYPE>: IRTTweakable where CONFIG_TYPE : RTTweakConfigBase {
        /// <summary>
        /// With these flags GetFields returns public and non-public instance fields, but not the
        /// private fields declared on base classes.
        /// </summary>
        private const BindingFlags UPDATED_FIELD_FLAGS = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic;

        private object m_Target;
        private string m_PrefabPath;

        private CONFIG_TYPE m_Prefab;
        private CONFIG_TYPE m_SceneObject;

        public RTTweakable(object a_Object, string a_PrefabPath) {
            m_Target = a_Object;
            m_PrefabPath = a_PrefabPath;

            GameObject loadedObject = Resources.Load(a_PrefabPath) as GameObject;
            Assert.Check(loadedObject != null, "Unable to load prefab at " + a_PrefabPath + " for tweaking");

            m_Prefab = loadedObject.GetComponent<CONFIG_TYPE>();
            Assert.Check(m_Prefab != null, "Prefab at path " + a_PrefabPath + " does not have required component " + typeof(CONFIG_TYPE));

            // The target receives the prefab values before the scene copy exists, and the copy
            // starts with the same values because it is instantiated from that prefab.
            UpdateFieldsFromPrefab();
            m_SceneObject = CreateSceneObject();
        }

        public void Destroy() {
            if (m_SceneObject != null) {
                // Only the scene copy is destroyed, and clearing the field makes a second call do
                // nothing.
                GameObject.Destroy(m_SceneObject.gameObject);
                m_SceneObject = null;
            }
        }


        // Update the m_Target fields which have the RTweakField attribute with the fields from the 
        // passed in source. a_Source must be either the prefab for this RTTweakable or the scene object
        // for this RTTweakable
        private void UpdateFields(CONFIG_TYPE a_Source) {
            // Only the target's marked fields drive the copy, and extra marked fields on the
            // config are ignored; for example, a target with marked speed and colour pulls only
            // those two fields.
            IEnumerable<FieldInfo> targetFields = GetTweakFieldsForType(m_Target.GetType());
            Type configObjectType = a_Source.GetType();
            foreach (FieldInfo currentTargetField in targetFields) {
                // The lookup uses the source's runtime type, so a config subclass may declare the
                // field.
                FieldInfo sourceField = configObjectType.GetField(currentTargetField.Name, UPDATED_FIELD_FLAGS);
                Assert.Check(sourceField != null, "Unable to find field with name " + currentTargetField.Name + " in source config object");
                Assert.Check(sourceField.IsDefined(typeof(RTTweakField), false), "Source field is not marked with RTTweakField attribute");
                // Types must match exactly, so an int target is not filled from a float source.
                Assert.Check(currentTargetField.FieldType == sourceField.FieldType, "Unable to update field " + currentTargetField.Name + " source and target field types do not match");
                // If the target is a boxed struct, only the box held in m_Target changes, not the
                // caller's copy.
                currentTargetField.SetValue(m_Target, sourceField.GetValue(a_Source));
            }
        }

        private IEnumerable<FieldInfo> GetTweakFieldsForType(Type a_Type) {
            // IsDefined with inherit set to false looks only at attributes declared directly on
            // each field.
            IEnumerable<FieldInfo> tweakFields = from field in a_Type.GetFields(UPDATED_FIELD_FLAGS)
                                                 where field.IsDefined(typeof(RTTweakField), false)
                                                 select field;
            return tweakFields;
        }

        public void UpdateFieldsFromPrefab() {
            UpdateFields(m_Prefab);
        }

        public void UpdateFieldsFromSceneObject() {
            Assert.Check(m_SceneObject != null, "Could not update from scene object. Object reference invalid.");
            UpdateFields(m_SceneObject);
        }

        private CONFIG_TYPE CreateSceneObject() {
            Assert.Check(m_Prefab != null, "Unable to create RTTweak scene object. Prefab is null.");

            // Instantiate copies the prefab's current field values, so the scene copy starts out
            // matching what the target received.
            GameObject sceneObject = GameObject.Instantiate(m_Prefab.gameObject) as GameObject;
            CONFIG_TYPE configComponent = sceneObject.GetComponent<CONFIG_TYPE>();
            Assert.Check(configComponent != null, "RTTweak prefab does not have required component " + typeof(CONFIG_TYPE));
            // Set references in the config component
            configComponent.Bind(this);
            // Together with Bind, this lets the scene copy refresh this target through
            // RTTweakConfigBase.UpdateBoundObject and report which prefab it came from.
            configComponent.SetPrefabPath(m_PrefabPath);

            return configComponent;
        }
    }
}
