/*
 * Declares five action kinds as a plain enum, numbered from zero in the order listed.
 */
namespace DalreDex.BattleSystem.AI
{
	namespace Action
	{
		public enum EActionType
		{
			AttackMove,
			CastAbility,
			CastBuffAbility,
			DefendMoveCloser,
			Idle
		}
	}
}
