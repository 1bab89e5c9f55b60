/*
 * Declares six effect kinds as a plain enum, numbered from zero in the order listed.
 */
namespace DalreDex.BattleSystem
{
	namespace BattleAbility
	{
		namespace Effect
		{
			public enum EEffectType
			{
				Damage,
				Heal,
				TileEffectOverTime,
				InflictStatusEffect,
				CureStatusEffect,
				DestroyProjectile
			}
		}
	}
}
