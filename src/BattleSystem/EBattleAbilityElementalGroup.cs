/*
 * Declares four elemental groups as a plain enum, with Earth first at zero.
 */
namespace DalreDex.BattleSystem
{
	namespace BattleAbility
	{
		public enum EBattleAbilityElementalGroup
		{
			Earth,
			Fire,
			Water,
			Wind
		}
	}
}
