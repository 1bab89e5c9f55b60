/*
 * Holds serialized default values for the battle camera's tweak fields. Each field matches a field
 * of the same name and default in CameraManipulatorBattle, so renaming one side breaks that match.
 */
using DalreDex.Core.RealTimeTweak;
using UnityEngine;

namespace DalreDex.BattleSystem
{
    public class CameraManipulatorBattleConfig : RTTweakConfigBase
	{
		// Camera tweakables
		//
		[SerializeField]
		[RTTweakField]
		private float		m_CameraDistance = 10;

        [RTTweakField]
        [SerializeField]
        private Vector3						m_CameraRotation = new Vector3(60, 0, 0);

        [RTTweakField]
        [SerializeField]
        private float m_CameraMoveSpeed = 2;

        [RTTweakField]
        [SerializeField]
        private float m_PivotMoveTimeInSeconds = 0.5f;

        [RTTweakField]
        [SerializeField]
        private AnimationCurve m_PivotMoveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	}
}
