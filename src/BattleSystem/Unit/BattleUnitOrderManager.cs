/*
 * Per-unit component that keeps a queue of order handlers and runs one at a time. SendOrder wraps
 * an OrderBase in a handler from OrderHandlerFactory. It then either replaces the pending queue or
 * appends to it, and starts the queue head when allowed. UpdateSimulation ticks the current
 * handler until it reports completion. Handlers report back through OnOrderCompleted, which sends
 * a BattleOrderFinishedMessage and then starts the next order on success or drops pending orders
 * on failure. Activation removes a handler from the queue, so the queue holds only waiting
 * handlers.
 */
using DalreDex.BattleSystem.Messages;
using DalreDex.BattleSystem.Unit.OrderHandler;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core;
using System.Collections.Generic;

namespace DalreDex.BattleSystem.Unit
{
    public class BattleUnitOrderManager : BattleUnitComponentBase
    {
        /// <summary>
        /// The running handler, never also in m_OrderQueue; after it completes it stays here until
        /// another order replaces it or StopAllOrders runs.
        /// </summary>
        private OrderHandlerBase m_CurrentActiveOrder;
        private List<OrderHandlerBase> m_OrderQueue = new List<OrderHandlerBase>();

        //-----------------------------------------------------------------------------

        public BattleUnitOrderManager()
        {

        }
        //-----------------------------------------------------------------------------

        public override void UpdateSimulation(float a_DeltaTime)
        {
            // A completed handler can still be current, but it is no longer updated.
            if (m_CurrentActiveOrder != null
                && !m_CurrentActiveOrder.OrderCompleted)
            {
                m_CurrentActiveOrder.UpdateOrder(a_DeltaTime);
            }
        }

        //-----------------------------------------------------------------------------

        public bool SendOrder(OrderBase a_Order, EOrderQueuePlacement a_OrderPlacement)
        {
            bool retVal = false;
            // Both initializations use BattleUnitComponent, so Initialize must have run on this
            // component first.
            a_Order.Initialize(BattleUnitComponent);

            // Create order handler for the type of order we have received
            OrderHandlerBase orderHandler = OrderHandlerFactory.CreateOrderHandlerForOrder(a_Order);
            orderHandler.Initialize(BattleUnitComponent, a_Order);

            // Determine new queue state
            switch (a_OrderPlacement)
            {
                case EOrderQueuePlacement.ReplaceQueue:
                    // Only waiting orders are dropped; the running order keeps going until
                    // CheckOrderQueue below deactivates it.
                    ClearOrderQueue();
                    AppendOrderToQueue(orderHandler);
                    break;
                case EOrderQueuePlacement.AppendEndOfQueue:
                    AppendOrderToQueue(orderHandler);
                    break;
                default:
                    Assert.Fail("Unknown order placement");
                    break;
            }

            // Every call that reaches this point returns true.
            retVal = true;

            // Check the order queue; an appended order waits behind a running order.
            if (a_OrderPlacement != EOrderQueuePlacement.AppendEndOfQueue || !HasActiveOrder())
            {
                // For ReplaceQueue this swaps the running order out at once. If a walk is running
                // and an attack is sent with ReplaceQueue, the walk is deactivated and the attack
                // starts. Sent with AppendEndOfQueue, the attack waits until the walk completes.
                CheckOrderQueue();
            }
            return retVal;
        }

        //-----------------------------------------------------------------------------

        public void StopAllOrders()
        {
            if (m_CurrentActiveOrder != null)
            {
                DeactivateCurrentOrder();
            }

            // The queue is cleared without ClearOrderQueue's check, because the active order was
            // already deactivated above.
            m_OrderQueue.Clear();
        }

        //-----------------------------------------------------------------------------

        private void CheckOrderQueue()
        {
            // If there are one or more orders in the order queue and the first one
            // is not active then activate it and make it the current active order

            OrderHandlerBase nextOrder = GetFirstOrderInQueue();          
            // A handler at the head is normally inactive, since activation removes it from the
            // queue first.
            if (nextOrder != null
                && !nextOrder.IsActive)
            {
                // Removed before activation, which keeps the current order out of the queue.
                RemoveFirstOrderFromQueue();

                // If there is an active order then first deactivate it
                // then activate the new order
                if (m_CurrentActiveOrder != null)
                {
                    // Clears m_CurrentActiveOrder, which satisfies ActivateOrder's precondition
                    // and also retires a completed order that was still current.
                    DeactivateCurrentOrder();
                }

                // Make the next order active and make it the current active order
                ActivateOrder(nextOrder);
            }
        }

        //-----------------------------------------------------------------------------

        private void ActivateOrder(OrderHandlerBase a_OrderHandler)
        {
            Assert.Check(m_CurrentActiveOrder == null, "Trying to activate an order while there is already an active order");
            a_OrderHandler.Activate();
            // The handler is activated before it becomes current.
            m_CurrentActiveOrder = a_OrderHandler;
        }

        //-----------------------------------------------------------------------------

        private void DeactivateCurrentOrder()
        {
            Assert.Check(m_CurrentActiveOrder != null, "Trying to deactivate current order but there is no current order");
            Assert.Check(m_CurrentActiveOrder.IsActive, "Trying to deactivate current order which is already deactivated");
            m_CurrentActiveOrder.Deactivate();
            // Nulling the field lets the next ActivateOrder pass its check.
            m_CurrentActiveOrder = null;
        }
        //-----------------------------------------------------------------------------

        public bool HasActiveOrder()
        {
            // A completed handler that is still current counts as no active order, so appended
            // orders may start at once.
            return m_CurrentActiveOrder != null && !m_CurrentActiveOrder.OrderCompleted;
        }

        //-----------------------------------------------------------------------------

        public void OnOrderCompleted(OrderHandlerBase a_Order, EOrderCompletionState a_CompletionState)
        {
            Assert.Check(m_CurrentActiveOrder != null, "Got an OrderCompleted signal but no active order");
            // Only the current handler may report completion.
            Assert.Check(a_Order == m_CurrentActiveOrder, "Got an order completed signal from an order that is not the current order.");

            // Send out message.
            BattleUnitComponent.UnitMessageSignaller.Signal(new BattleOrderFinishedMessage(BattleUnitComponent, a_CompletionState));

            switch (a_CompletionState)
            {

                // CheckOrderQueue deactivates the finished handler and starts the next one; with
                // an empty queue, the finished handler stays current.
                case EOrderCompletionState.Success:
                    {
                        // Check for next order in the order queue.
                        CheckOrderQueue();
                    }
                    break;
                // Pending orders are dropped, while the failed handler remains
                // m_CurrentActiveOrder until a new order replaces it.
                case EOrderCompletionState.Failure:
                    {
                        // Clear order queue to stop the unit.
                        ClearOrderQueue();
                    }
                    break;
                default:
                    Assert.Fail("Unknown order completion state " + a_CompletionState);
                    break;
            }
        }

        //-----------------------------------------------------------------------------

        private void AppendOrderToQueue(OrderHandlerBase a_Order)
        {
            m_OrderQueue.Add(a_Order);
        }

        //-----------------------------------------------------------------------------

        private bool HasNextOrder()
        {
            // True only when at least two orders are waiting.
            return m_OrderQueue.Count > 1;
        }

        //-----------------------------------------------------------------------------

        private void ClearOrderQueue()
        {
            foreach (OrderHandlerBase order in m_OrderQueue)
            {
                // Every waiting handler is checked before the list is emptied.
                Assert.Check(!order.IsActive, "Trying to destroy an active order");
            }

            m_OrderQueue.Clear();
        }

        //-----------------------------------------------------------------------------

        private OrderHandlerBase GetFirstOrderInQueue()
        {
            OrderHandlerBase orderHandler = null;
            if (m_OrderQueue.Count > 0)
            {
                // The head of the queue; the method returns null when the queue is empty.
                orderHandler = m_OrderQueue[0];
            }

            return orderHandler;
        }

        //-----------------------------------------------------------------------------

        private void RemoveFirstOrderFromQueue()
        {
            m_OrderQueue.RemoveAt(0);
        }

        //-----------------------------------------------------------------------------

        public OrderHandlerBase GetCurrentOrder()
        {
            return m_CurrentActiveOrder;
        }

        //-----------------------------------------------------------------------------

        public enum EOrderQueuePlacement
        {
            /// <summary>
            /// Drops the waiting orders and replaces the running order with the new one.
            /// </summary>
            ReplaceQueue,
            /// <summary>
            /// Queues the new order behind the existing ones; it starts immediately only when no
            /// order is active.
            /// </summary>
            AppendEndOfQueue,
        }
    }
}
