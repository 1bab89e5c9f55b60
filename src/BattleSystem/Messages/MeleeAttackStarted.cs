/*
 * Message describing a melee attack by a source unit against a target unit; both properties have
 * private setters.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class MeleeAttackStarted {
		public MeleeAttackStarted() {
		}

		public BattleUnit Source {
			get;
			private set;
		}
		
		public BattleUnit Target {
			get;
			private set;
		}
	}
}
