/*
 * Drives a unit through an attack-move order. On activation it starts the order's path, listens
 * for the move to finish and subscribes to the unit's collision messages. Reaching the path end
 * completes the order. Bumping into a non-friendly unit stops the move, makes at most one melee
 * attack and completes the order. Deactivation stops any movement still running and unlinks the
 * collision subscription, so OnActivate and OnDeactivate must be called in pairs.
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
    public class OrderHandlerAttackMove : OrderHandlerBase
    {
        private OrderAttackMove m_OrderMessage;

        private SignalLink m_UnitCollidedSignalLink = new SignalLink();

        /// <summary>
        /// Melee attacks left for this activation. OnActivate resets it to 1, and
        /// GetAttackAllowances reads it, so it drops to 0 after the first attack.
        /// </summary>
        private int m_NumAllowedAttacks;

        /// <summary>
        /// Guards StopMovement so the finish handler is deregistered and the movement stopped at
        /// most once per activation.
        /// </summary>
        private bool m_UnitIsMoving;

        public OrderHandlerAttackMove() : base(EOrderHandlerType.AttackMove) {}

        public override void Initialize(BattleUnit a_BattleUnit, OrderBase a_OrderMessage)
        {
            base.Initialize(a_BattleUnit, a_OrderMessage);
            m_OrderMessage = (OrderAttackMove)a_OrderMessage;
        }

        protected override void OnActivate()
        {
            ParentUnit.MovementComponent.MoveAlongPath(m_OrderMessage.Path);
            ParentUnit.MovementComponent.RegisterOnMoveFinishedHandler(OnMoveFinishedCallback);

            ParentUnit.UnitMessageSignaller.Link<BattleUnitCollided>(ref m_UnitCollidedSignalLink, OnUnitCollided);
            m_NumAllowedAttacks = 1;
            m_UnitIsMoving = true;
        }

        protected override void OnDeactivate()
        {
            StopMovement();
            ParentUnit.UnitMessageSignaller.Unlink<BattleUnitCollided>(ref m_UnitCollidedSignalLink);
        }

        private void OnMoveFinishedCallback(MoveResult a_MoveResult)
        {
            SignalOrderComplete(EOrderCompletionState.Success);
        }

        private void StopMovement()
        {
            if (m_UnitIsMoving)
            {
                m_UnitIsMoving = false;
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
                    // A friendly collision ends the order only when this unit caused it; being
                    // bumped by a friendly unit is ignored.
                    if (a_Message.IsInstigator)
                    {
                        StopMovement();
                        SignalOrderComplete(EOrderCompletionState.Success);
                    }
                    break;
                // Every relation other than Friendly stops the unit and spends the single allowed
                // attack, but only if the unit is still alive.
                default:
                    StopMovement();
                    if (m_NumAllowedAttacks > 0 && ParentUnit.Statistics.IsAlive())
                    {
                        m_NumAllowedAttacks--;
                        ParentUnit.MeleeAttack(a_Message.Other);
                    }
                    // Rechecked after the attack, so completion is signalled only while the
                    // handler is still active and has not already signalled.
                    if (IsActive && OrderCompleted == false)
                    {
                        SignalOrderComplete(EOrderCompletionState.Success);
                    }
                    break;
            }
        }

        public override string GetOrderIconPath()
        {
            return "UserInterface/Images/AttackMoveIcon";
        }

        public int GetAttackAllowances()
        {
            return m_NumAllowedAttacks;
        }
    }
}
