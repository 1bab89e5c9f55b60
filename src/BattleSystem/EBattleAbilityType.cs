/*
 * Declares two ability kinds, AttackMove at zero and CastAbility at one.
 */
namespace DalreDex.BattleSystem
{
	namespace BattleAbility
	{
		public enum EBattleAbilityType
		{
			AttackMove,
			CastAbility
		}
	}
}
