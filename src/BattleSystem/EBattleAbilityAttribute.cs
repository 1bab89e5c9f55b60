/*
 * Declares eight ability attribute keys as a plain enum, numbered from zero in the order listed.
 */
namespace DalreDex.BattleSystem
{
	namespace BattleAbility
	{
		public enum EBattleAbilityAttribute
		{
			Amount,
			AreaOfEffect,
			AdditionalEffect,
			ElementalGroup,
			TickRate,
			LifeTime,
			StatusEffect,
			StatusEffectChance
		}
	}
}
