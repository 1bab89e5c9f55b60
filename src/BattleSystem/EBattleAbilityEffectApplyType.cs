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
			Position
		}
	}
}
