/*
 * Message reporting a heal from a source unit to a target unit and the amount healed; all three
 * values are read-only after construction.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitHealedMessage {
		public BattleUnitHealedMessage( BattleUnit a_Source, BattleUnit a_Target, float a_HealAmount ) {
			Source = a_Source;
			Target = a_Target;
			HealAmount = a_HealAmount;
		}
		
		public BattleUnit Source {
			get;
			private set;
		}
		
		public BattleUnit Target {
			get;
			private set;
		}
		
		public float HealAmount {
			get;
			private set;
		}
	}
}
