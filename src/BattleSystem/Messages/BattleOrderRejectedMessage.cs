/*
 * Message carrying the order handler that was rejected; the reference is set once in the
 * constructor.
 */
using DalreDex.BattleSystem.Unit.OrderHandler;

namespace DalreDex.BattleSystem.Messages {
	public class BattleOrderRejectedMessage {
		public BattleOrderRejectedMessage( OrderHandlerBase a_Order ) {
			OrderHandler = a_Order;
		}
		
		public OrderHandlerBase OrderHandler {
			get;
			private set;
		}
	}
}
