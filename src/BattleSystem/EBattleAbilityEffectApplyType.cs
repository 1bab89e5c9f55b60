namespace DalreDex.BattleSystem
{
	namespace BattleAbility
	{
		/// <summary>
		/// Whether an effect applies to the first available target, to all of them, or once per position.
		/// </summary>
		public enum EBattleAbilityEffectApplyType
		{
			FirstAvailable,
			AllAvailable,
			/// <summary>Every target, but each grid position is affected only once.</summary>
			Position
		}
	}
}
