namespace DalreDex.BattleSystem
{
	namespace BattleAbility
	{
		/// <summary>
		/// Whether an effect applies to the first available target or to all of them.
		/// </summary>
		public enum EBattleAbilityEffectApplyType
		{
			FirstAvailable,
			AllAvailable
		}
	}
}
