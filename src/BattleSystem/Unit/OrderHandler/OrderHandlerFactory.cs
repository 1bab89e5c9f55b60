/*
 * Maps each order message class to the handler class that executes it; the map is built once in
 * the static constructor. CreateOrderHandlerForOrder looks up the order's runtime type and
 * constructs a fresh handler. The caller must still Initialize that handler with the unit and
 * order before activating it.
 */
using System;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core.Factory;

namespace DalreDex.BattleSystem.Unit.OrderHandler
{
    public static class OrderHandlerFactory
    {

        private static GenericTypeFactory<Type, OrderHandlerBase> ms_Factory;

        static OrderHandlerFactory()
        {
            ms_Factory = new GenericTypeFactory<Type, OrderHandlerBase>();

            ms_Factory.RegisterType(typeof(OrderAttackMove), typeof(OrderHandlerAttackMove));
            ms_Factory.RegisterType(typeof(OrderDefendMove), typeof(OrderHandlerDefendMove));
            ms_Factory.RegisterType(typeof(OrderCastAbility), typeof(OrderHandlerCastAbility));
            ms_Factory.RegisterType(typeof(OrderIdle), typeof(OrderHandlerIdle));
        }

        public static OrderHandlerBase CreateOrderHandlerForOrder(OrderBase a_Order)
        {
            Type orderMsgType = a_Order.GetType();
            return ms_Factory.Construct(orderMsgType);
        }
    }

}
