/*
 * Ability subclass that adds nothing and behaves exactly like BattleAbilityBase.
 */
namespace DalreDex.BattleSystem.BattleAbility
{
	public class BattleAbilityAttackMove : BattleAbilityBase
	{
	}
}
