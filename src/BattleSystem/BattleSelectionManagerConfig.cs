/*
 * Tweak config asset holding the two cursor values, under the same field names as
 * BattleSelectionCursor's RTTweakField fields.
 */
namespace DalreDex.BattleSystem
{
	using Core.RealTimeTweak;
	using UnityEngine;

	public class BattleSelectionManagerConfig : RTTweakConfigBase
	{
		[SerializeField]
		[RTTweakField]
		private float m_SelectionMoveSpeedMultiplier = 5.0f;

		[RTTweakField]
		[SerializeField]
		private float m_SelectedTileSizeMultiplier = 1.0f;
	}
}
