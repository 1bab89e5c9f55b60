/*
 * Contract for objects that refresh their fields from a scene object.
 */
using UnityEngine;

namespace DalreDex.Core.RealTimeTweak {
    public interface IRTTweakable {
        void UpdateFieldsFromSceneObject();
    }
}
