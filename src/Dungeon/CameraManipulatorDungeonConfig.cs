using DalreDex.Core.RealTimeTweak;
using UnityEngine;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// This holds the tweakable values that mirror the manipulator's [RTTweakField] fields by name.
    /// The zero camera offset here is this asset's default, not the manipulator's default.
    /// </summary>
    public class CameraManipulatorDungeonConfig : RTTweakConfigBase
    {
        /// <summary>
        /// Duration of the camera state change
        /// </summary>
        [RTTweakField]
        [SerializeField]
        private float m_StateChangeDuration = 0.5f;

        /// <summary>
        /// Lerp curve for state change lerping
        /// </summary>
        [SerializeField]
        [RTTweakField]
        private AnimationCurve m_StateChangeLerpCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        /// <summary>
        /// The offset the camera is located at related to the player position
        /// </summary>
        [SerializeField]
        [RTTweakField]
        private Vector3 m_CameraOffset = new Vector3(0.0f, 0.0f, 0.0f);
    }
}
