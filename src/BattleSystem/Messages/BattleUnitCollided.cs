/*
 * Internal message naming the other unit in a collision plus the IsInstigator flag, both fixed at
 * construction.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Messages {
	internal class BattleUnitCollided {
		public BattleUnitCollided( BattleUnit a_Other, bool a_IsInstigator ) {
			Other = a_Other;
			IsInstigator = a_IsInstigator;
		}
		
		public BattleUnit Other {
			get;
			private set;
		}
		
		public bool IsInstigator {
			get;
			private set;
		}
	}
}
