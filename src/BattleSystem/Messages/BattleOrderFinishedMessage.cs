/*
 * Message reporting that a unit's order ended and the EOrderCompletionState it ended in; both
 * values are fixed at construction.
 */
using DalreDex.BattleSystem.Unit.OrderHandler;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleOrderFinishedMessage {
		public BattleOrderFinishedMessage( BattleUnit a_BattleUnit, EOrderCompletionState a_CompletionState ) {
			Unit = a_BattleUnit;
			CompletionState = a_CompletionState;
		}
		
		public BattleUnit Unit {
			get;
			private set;
		}
		
		public EOrderCompletionState CompletionState {
			get;
			private set;
		}
	}
}
