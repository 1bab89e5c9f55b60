/*
 * Message carrying a newly created BattleEntity, settable only here or by subclasses.
 */
namespace DalreDex.BattleSystem.Messages {
	public class BattleEntityCreated {
		public BattleEntityCreated( BattleEntity a_Entity ) {
			Entity = a_Entity;
		}
		
		public BattleEntity Entity {
			get;
			protected set;
		}
		
	}
}
