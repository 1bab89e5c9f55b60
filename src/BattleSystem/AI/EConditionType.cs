/*
 * Declares six condition kinds as a plain enum, with None first so that it has the default value
 * zero.
 */
namespace DalreDex.BattleSystem.AI
{
	namespace Consideration.Condition
	{
		public enum EConditionType
		{
			None,
			HasProjectile,
			HasDamageEffect,
			HasHealEffect,
			HasStatusEffectCureEffect,
			HasStatusEffectInflictEffect
		}
	}
}
