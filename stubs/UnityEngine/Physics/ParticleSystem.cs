// Stand-in for Unity's ParticleSystem: no particles, only a playing clock that ends after duration unless it loops.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;

        // Playing from creation, as with Unity's default play-on-awake.
        bool m_IsPlaying = true;
        float m_Time; // seconds played, scaled by playbackSpeed

        public bool IsAlive(bool withChildren)
        {
            if (m_IsPlaying) return true;
            if (!withChildren) return false;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                if (child != this && child.m_IsPlaying) return true;
            return false;
        }

        /// <summary>Advances every playing system on an active object; one that does not loop
        /// stops once its clock reaches duration.</summary>
        internal static void InternalAdvanceAll(float deltaTime)
        {
            foreach (Object found in Object.FindObjectsOfType(typeof(ParticleSystem)))
            {
                ParticleSystem system = found as ParticleSystem;
                if (system == null || !system.m_IsPlaying) continue;
                system.m_Time += deltaTime * system.playbackSpeed;
                if (!system.loop && system.m_Time >= system.duration) system.m_IsPlaying = false;
            }
        }
    }
}
