using DalreDex.Core;
using UnityEngine;

namespace DalreDex.Core.RealTimeTweak {
    public class RTTweakConfigBase : MonoBehaviour {
        private IRTTweakable m_BoundTweakable;
        private string m_PrefabPath; // Path to the prefab used to generate this scene object 

        public void Bind(IRTTweakable a_Tweakable) {
            m_BoundTweakable = a_Tweakable;
        }

        public void SetPrefabPath(string a_Path) {
            m_PrefabPath = a_Path;
        }

        public string GetPrefabPath() {
            return m_PrefabPath;
        }

        // Update the IRTTweakable bound to this config object with the currently saved
        // fields in this script 
        public void UpdateBoundObject() {
            // Only logs; with nothing bound the next line throws NullReferenceException.
            Assert.Check(m_BoundTweakable != null, "Cound not update bound tweakable as there is none bound");
            m_BoundTweakable.UpdateFieldsFromSceneObject();
        }

    }
}
