using UnityEngine;
using DalreDex.Core;
using DalreDex.Saving;

namespace DalreDex
{
    /// <summary>
    /// Resolves the configured layer names to layer indices once, at startup, and exposes them as
    /// ids and single-bit masks.
    /// </summary>
    public class LayerManager : MonoSingleton<LayerManager>
    {
        private int m_WorldGeometryLayer;
        private int m_WalkableLayer;
        private int m_NonWalkableLayer;
        private int m_UseableLayer;

        [SerializeField] 
        private string m_WorldGeometryLayerName = "WorldGeometry";
        [SerializeField] 
        private string m_WalkableLayerName = "WalkableGeometry";
        [SerializeField] 
        private string m_NonWalkableLayerName = "NonWalkableGeometry";
        [SerializeField]
        private string m_UseableLayerName = "UseableObject";

        public int  WorldGeometryLayerId{ get { return m_WorldGeometryLayer; } }
        public int  WalkableLayerId { get { return m_WalkableLayer; } }
        public int  NonWalkableLayerId { get { return m_NonWalkableLayer; } }
        public int  UseableLayerId { get { return m_UseableLayer; } }

        /// <summary>
        /// Shifting by the layer index gives a one-bit mask, e.g. layer 8 gives 256.
        /// </summary>
        public LayerMask WorldGeometryMask { get { return (LayerMask)(1 << m_WorldGeometryLayer); } }
        public LayerMask WalkableMask { get { return (LayerMask)(1 << m_WalkableLayer); } }
        public LayerMask NonWalkableMask { get { return (LayerMask)(1 << m_NonWalkableLayer); } }
        public LayerMask UseableMask { get { return (LayerMask)(1 << m_UseableLayer); } }

        void Awake()
        {
            // NameToLayer returns -1 for a name the project doesn't define. Before Awake runs,
            // every id is 0.
            m_WorldGeometryLayer = LayerMask.NameToLayer(m_WorldGeometryLayerName);
            m_WalkableLayer = LayerMask.NameToLayer(m_WalkableLayerName);
            m_NonWalkableLayer = LayerMask.NameToLayer(m_NonWalkableLayerName);
            m_UseableLayer = LayerMask.NameToLayer(m_UseableLayerName);
        }
    }
}
