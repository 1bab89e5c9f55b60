/*
 * Message reporting that a status effect was placed on a unit; the constructor takes the effect
 * before the unit, and both are read-only.
 */
using DalreDex.Statistics;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitStatusEffectInflictedMessage {
		public BattleUnitStatusEffectInflictedMessage( EStatusEffectType a_StatusEffect, BattleUnit a_Unit ) {
			StatusEffect = a_StatusEffect;
			AffectedUnit = a_Unit;
		}
		
		public EStatusEffectType StatusEffect {
			get;
			private set;
		}
		
		public BattleUnit AffectedUnit {
			get;
			private set;
		}
	}
}
