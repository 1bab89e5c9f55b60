using UnityEngine;

namespace DalreDex
{
    public static class WorldUtilities
    {
        public static RaycastHit GetGroundPosition(Vector3 a_SamplePosition)
        {
            // Casts straight down with no distance limit, so a sample point below the ground
            // misses.
            LayerMask layerMask = GetGeometryLayerMask();
            RaycastHit hitInfo = new RaycastHit();
            // The hit flag is discarded. On a miss, hitInfo stays default and its collider is
            // null, so callers must check that.
            Physics.Raycast(a_SamplePosition, Vector3.down, out hitInfo, Mathf.Infinity, layerMask);
            return hitInfo;
        }

        public static RaycastHit RaycastForGeometry(Vector3 a_RayOrigin, Vector3 a_RayDirection, float a_MaxDistance)
        {
            RaycastHit hitInfo;
            Physics.Raycast(a_RayOrigin, a_RayDirection, out hitInfo, a_MaxDistance, GetGeometryLayerMask());
            return hitInfo;
        }

        /// <summary>
        /// Combines the world, walkable and non-walkable layers, leaving out useable objects. Each
        /// call looks up the LayerManager instance three times.
        /// </summary>
        static LayerMask GetGeometryLayerMask()
        {
            LayerMask worldLayerMask = (int)LayerManager.GetInstance().WorldGeometryMask |
                                                  (int)LayerManager.GetInstance().WalkableMask |
                                                  (int)LayerManager.GetInstance().NonWalkableMask;
            return worldLayerMask;
        }
    }
}
