/*
 * Attack-move order message holding a tile path. The path is computed from the waypoint definition
 * at construction by the BattleManager singleton's path calculator, so that manager must exist by
 * then. The order leaves turn recharge time unchanged, with a modifier of 1.
 */
using DalreDex.BattleSystem.Pathing;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Unit.Orders
{
    public class OrderAttackMove : OrderBase
    {
        private TilePathChain m_CurrentPath;

        private TilePathChainWaypoints m_PathDefinition;

        public OrderAttackMove(TilePathChainWaypoints a_Definition)
        {
            m_PathDefinition = a_Definition;
            m_CurrentPath = MonoSingleton<BattleManager>.GetInstance().PathCalculator.GetPath(m_PathDefinition);
        }

        public TilePathChain Path
        {
            get { return m_CurrentPath; }
        }

        public override float GetTurnRechargeTimeModifier()
        {
            return 1.0f;
        }
    }
}
