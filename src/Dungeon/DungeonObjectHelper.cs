using DalreDex.Core;
using UnityEngine;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// All runtime dungeon objects should be created through this helper, so that they are
    /// registered and given an ID.
    /// </summary>
    public static class DungeonObjectHelper
    {
        /// <summary>
        /// Creates a dungeon object
        /// </summary>
        /// <param name="a_Prefab">The prefab to create the object from</param>
        /// <param name="a_Position">The position of the objet</param>
        /// <param name="a_Orientation">The orientation of the object</param>
        /// <param name="a_DungeonManager">Dungeon manager the object should be registered to</param>
        public static GameObject Instantiate(GameObject a_Prefab, Vector3 a_Position, Quaternion a_Orientation, DungeonLevelManager a_DungeonManager)
        {
            Assert.Check(a_Prefab != null, "Unable to instantiate DungeonObject. Prefab argument is null.");

            // create the gameobject from the prefab
            GameObject newObject = (GameObject)GameObject.Instantiate(a_Prefab, a_Position, a_Orientation);
            DungeonObject dungeonObject = newObject.GetComponent<DungeonObject>();

            Assert.Check(dungeonObject != null, "Unable to find dungeon object component on prefab " + a_Prefab.name);
            
            // register the dungeon object to the manager and create a guid for this instance
            dungeonObject.SetDungeonManager(a_DungeonManager);
            dungeonObject.GenerateNewSavableGUID();

            return newObject;
        }
    }
}
