/*
 * Message carrying the BattleUnit that was destroyed, fixed at construction.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitDestroyedMessage {
		public BattleUnitDestroyedMessage( BattleUnit a_Unit ) {
			Unit = a_Unit;
		}
		
		public BattleUnit Unit {
			get;
			private set;
		}
	}
}
