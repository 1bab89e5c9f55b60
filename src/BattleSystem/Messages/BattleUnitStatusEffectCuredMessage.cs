/*
 * Message reporting that a status effect was removed from a unit; the constructor takes the effect
 * first and the unit second.
 */
using DalreDex.Statistics;
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	public class BattleUnitStatusEffectCuredMessage {
		public BattleUnitStatusEffectCuredMessage( EStatusEffectType a_StatusEffect, BattleUnit a_Unit ) {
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
