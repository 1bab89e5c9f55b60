/*
 * Message carrying the unit whose turn handler has started, fixed at construction.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitTurnHandlerStarted {
		public BattleUnitTurnHandlerStarted( BattleUnit a_Unit ) {
			Unit = a_Unit;
		}
		
		public BattleUnit Unit {
			get;
			private set;
		}
	}
}
