/*
 * Message reporting damage from a source unit to a target unit; the amount comes from the
 * constructor's a_RealDamage argument and is read-only.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitDamagedMessage {
		public BattleUnitDamagedMessage( BattleUnit a_Source, BattleUnit a_Target, float a_RealDamage ) {
			Source = a_Source;
			Target = a_Target;
			Damage = a_RealDamage;
		}
		
		public BattleUnit Source {
			get;
			private set;
		}
		
		public BattleUnit Target {
			get;
			private set;
		}
		
		public float Damage {
			get;
			private set;
		}
	}
}
