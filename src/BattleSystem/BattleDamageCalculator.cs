namespace DalreDex.BattleSystem
{
	using Unit;
	using UnityEngine;

	/// <summary>
	/// Damage is not clamped, so a caller must handle zero or negative results.
	/// </summary>
	public static class BattleDamageCalculator
	{

		/// <summary>
		/// Order matters: defense is subtracted before the reduction multiplier. Attack 10, defense
		/// 4, reduction 0.5 gives (10 - 4) * 0.5 = 3; attack below defense gives a negative value.
		/// </summary>
		public static float CalculateMeleeDamage(BattleUnit a_Source, BattleUnit a_Target)
		{
			float damage = 0.0f;

			//Base attack damage
			damage = a_Source.Statistics.GetAttack();

			//Reduce with defense
			damage -= a_Target.Statistics.GetDefense();

			//Reduce with damage reduction
			damage *= a_Target.Statistics.GetDamageReduction();

			return damage;
		}

		/// <summary>
		/// Spell damage ignores defense and is scaled only by the target's damage reduction.
		/// </summary>
		public static float CalculateSpellDamage(BattleUnit a_Source, BattleUnit a_Target, float a_DamageAmount)
		{
			float damage = 0.0f;

			//Base damage
			damage = a_DamageAmount;

			//Reduce with damage reduction
			damage *= a_Target.Statistics.GetDamageReduction();


			return damage;
		}
	}
}
