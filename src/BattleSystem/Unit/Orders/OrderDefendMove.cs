/*
 * Defend-move order message holding the tile path to follow. The path is either computed from
 * waypoints at construction through the BattleManager singleton's path calculator or supplied
 * ready-made. The recharge modifier is a constant 1.
 */
using DalreDex.BattleSystem.Pathing;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Unit.Orders
{
    public class OrderDefendMove : OrderBase
    {

        private TilePathChain m_CurrentPath;

        public OrderDefendMove(TilePathChainWaypoints a_Definition)
        {
            m_CurrentPath = MonoSingleton<BattleManager>.GetInstance().PathCalculator.GetPath(a_Definition);
        }

        public OrderDefendMove(TilePathChain a_Path)
        {
            m_CurrentPath = a_Path;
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
