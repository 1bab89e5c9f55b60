/*
 * Declares three targeting kinds as a plain enum, with Point first at zero.
 */
namespace DalreDex.BattleSystem
{
	namespace BattleAbility
	{
		public enum EBattleAbilityTargetType
		{
			Point,
			Directional,
			Self
		}
	}
}
