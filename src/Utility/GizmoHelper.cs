using UnityEngine;
using System.Collections.Generic;

namespace DalreDex.Utility
{
    /// <summary>
    /// Queues gizmo commands from any code and replays them in OnDrawGizmos, the only place Unity
    /// allows Gizmos drawing.
    /// </summary>
    public class GizmoHelper : MonoBehaviour
    {
        enum EGizmoType
        {
            Sphere,
            ColorChange,
        }

        class GizmoDrawEntry
        {
            public EGizmoType m_GizmoType;
            public Vector3    m_Center;
            /// <summary>
            /// Passed to DrawSphere as the radius.
            /// </summary>
            public float      m_Size;
            public Color      m_Color;
        }

        /// <summary>
        /// Replay keeps call order, so SetColor affects only spheres queued after it.
        /// </summary>
        List<GizmoDrawEntry> m_GizmoDrawList = new List<GizmoDrawEntry>();

        public void DrawSphere(Vector3 a_Center, float a_Size)
        {
            GizmoDrawEntry entry = new GizmoDrawEntry();
            entry.m_GizmoType = EGizmoType.Sphere;
            entry.m_Center = a_Center;
            entry.m_Size = a_Size;
            m_GizmoDrawList.Add(entry);
        }

        public void SetColor(Color a_Color)
        {
            GizmoDrawEntry entry = new GizmoDrawEntry();
            entry.m_GizmoType = EGizmoType.ColorChange;
            entry.m_Color= a_Color;
            m_GizmoDrawList.Add(entry);
        }

        public void OnDrawGizmos()
        {
            foreach (GizmoDrawEntry entry in m_GizmoDrawList)
            {
                switch (entry.m_GizmoType)
                {
                    case EGizmoType.Sphere:
                        {
                            Gizmos.DrawSphere(entry.m_Center, entry.m_Size);
                            break;
                        }
                    case EGizmoType.ColorChange:
                        {
                            Gizmos.color = entry.m_Color;
                            break;
                        }
                    default:
                        {
                            Core.Assert.Fail("Unkown gizmo type " + entry.m_GizmoType);
                            break;
                        }
                }
            }
            // Cleared so each command draws once. If OnDrawGizmos doesn't run, the list keeps
            // growing until it does.
            m_GizmoDrawList.Clear();
        }
    }
}
