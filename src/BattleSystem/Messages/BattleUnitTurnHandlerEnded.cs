/*
 * Message carrying the unit whose turn handler has ended, fixed at construction.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitTurnHandlerEnded {
		public BattleUnitTurnHandlerEnded( BattleUnit a_BattleUnit ) {
			Unit = a_BattleUnit;
		}
		
		public BattleUnit Unit {
			get;
			private set;
		}
	}
}
