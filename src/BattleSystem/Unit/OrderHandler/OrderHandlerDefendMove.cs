/*
 * Moves a unit along a defend-move order's path while it takes reduced damage. Activation starts
 * the path, registers for the move-finished callback, subscribes to collision messages and applies
 * an incoming damage modifier. Deactivation stops any remaining movement, removes that same
 * modifier and unlinks the subscription. The order completes when the path ends, when this unit
 * runs into a friendly unit, or on any collision with a non-friendly unit; unlike the attack move,
 * it never attacks.
 */
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Messages;
using DalreDex.BattleSystem.Unit.Movement;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core.Signal;
using DalreDex.Statistics;
using UnityEngine;

namespace DalreDex.BattleSystem.Unit.OrderHandler
{
    public class OrderHandlerDefendMove : OrderHandlerBase
    {

        private OrderDefendMove m_OrderMessage;

        private SignalLink m_UnitCollidedSignalLink = new SignalLink();

        /// <summary>
        /// A percentual modifier of -0.5, held as one instance so the exact object applied in
        /// OnActivate is the one removed in OnDeactivate.
        /// </summary>
        private StatisticModifierPercentual m_IncomingDamageModifier = new StatisticModifierPercentual(-0.5f, EModifierGroup.Battle);

        public OrderHandlerDefendMove() : base(EOrderHandlerType.DefendMove) {}

        public override void Initialize(BattleUnit a_BattleUnit, OrderBase a_OrderMessage)
        {
            base.Initialize(a_BattleUnit, a_OrderMessage);
            m_OrderMessage = (OrderDefendMove)a_OrderMessage;
        }

        protected override void OnActivate()
        {
            ParentUnit.MovementComponent.MoveAlongPath(m_OrderMessage.Path);
            ParentUnit.MovementComponent.RegisterOnMoveFinishedHandler(OnMoveFinishedCallback);
            ParentUnit.UnitMessageSignaller.Link<BattleUnitCollided>(ref m_UnitCollidedSignalLink, OnUnitCollided);

            ParentUnit.Statistics.ApplyIncomingDamageModifier(m_IncomingDamageModifier);
        }

        protected override void OnDeactivate()
        {
            StopMovement();
            ParentUnit.Statistics.RemoveIncomingDamageModifier(m_IncomingDamageModifier);
            ParentUnit.UnitMessageSignaller.Unlink<BattleUnitCollided>(ref m_UnitCollidedSignalLink);
        }

        private void OnMoveFinishedCallback(MoveResult a_MoveResult)
        {
            // StopMovement deregisters only while the unit moves; a move that ended by itself
            // deregisters here.
            ParentUnit.MovementComponent.DeregisterOnMoveFinishedHandler(OnMoveFinishedCallback);
            SignalOrderComplete(EOrderCompletionState.Success);
        }

        private void StopMovement()
        {
            // Relies on the movement component's own moving state rather than a local flag, so a
            // move that has already finished is not stopped or deregistered a second time.
            if (ParentUnit.MovementComponent.IsMoving())
            {
                ParentUnit.MovementComponent.DeregisterOnMoveFinishedHandler(OnMoveFinishedCallback);
                ParentUnit.MovementComponent.StopMovement();
            }
        }

        private void OnUnitCollided(BattleUnitCollided a_Message)
        {
            EFactionRelation unitRelation = a_Message.Other.Faction.GetRelationTo(ParentUnit.Faction.FactionID);

            switch (unitRelation)
            {
                case EFactionRelation.Friendly:
                    // Only a collision this unit caused ends the order; being bumped by a friendly
                    // unit is ignored.
                    if (a_Message.IsInstigator)
                    {
                        StopMovement();
                        SignalOrderComplete(EOrderCompletionState.Success);
                    }
                    break;
                // Every other relation stops the unit and ends the order without attacking.
                default:
                    StopMovement();
                    // Signals only if the handler is still active and the order has not already
                    // completed.
                    if (IsActive && OrderCompleted == false)
                    {
                        SignalOrderComplete(EOrderCompletionState.Success);
                    }
                    break;
            }
        }

        public override string GetOrderIconPath()
        {
            return "UserInterface/Images/DefendMoveIcon";
        }

    }
}
