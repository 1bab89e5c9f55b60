/*
 * Declares eighteen consideration kinds as one plain enum whose values count up from zero in the
 * order listed, so inserting or reordering a member shifts the number of every member after it.
 */
namespace DalreDex.BattleSystem.AI
{
	namespace Consideration
	{
		public enum EConsiderationType
		{
			AbilityCastTime,
			AbilityEnemyDamageDealt,
			AbilityFriendlyDamageDealt,
			AbilityProjectileTravelTime,
			AbilityProjectileClearPath,
			CanKill,
			HasEnoughMana,
			HealStrengthEnemy,
			HealStrengthFriendly,
			IsOutsideMoveRange,
			MeleeDamageDealt,
			MoveDistance,
			Tweak,
			SelfPreservation,
			StatusEffectCureFriendly,
			StatusEffectCureEnemy,
			StatusEffectInflictFriendly,
			StatusEffectInflictEnemy
		}
	}
}
