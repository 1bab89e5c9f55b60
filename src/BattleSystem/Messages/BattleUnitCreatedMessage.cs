/*
 * Message carrying a newly created BattleUnit, fixed at construction.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitCreatedMessage {
		public BattleUnitCreatedMessage( BattleUnit a_Unit ) {
			Unit = a_Unit;
		}
		
		public BattleUnit Unit {
			get;
			private set;
		}
	}
}
