using System;
using System.Collections.Generic;
using UnityEngine;

using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Messages;
using DalreDex.BattleSystem.Pathing;
using DalreDex.Core;

namespace DalreDex.BattleSystem.Unit.Movement
{
    /// <summary>
    /// Outcome of a whole move together with the last step's from and to tiles, which are useful
    /// for reacting to collisions.
    /// </summary>
    public class MoveResult
    {
        public MoveResult(EMoveResult a_Result, AxialCoordinate a_LastMoveFrom, AxialCoordinate a_LastMoveTo)
        {
            Result = a_Result;
            LastMoveFromGridPosition = a_LastMoveFrom;
            LastMoveToGridPosition = a_LastMoveTo;
        }

        public EMoveResult Result { get; private set; }
        public AxialCoordinate LastMoveFromGridPosition { get; private set; }
        public AxialCoordinate LastMoveToGridPosition { get; private set; }
    }

    /// <summary>
    /// Moves the unit tile by tile along a TilePathChain. Each path node takes one unit of
    /// progress, scaled by movement speed. The unit claims the next tile once it passes the halfway
    /// point.
    /// </summary>
    public class MovementBase : BattleUnitComponentBase
    {
        public delegate void OnMoveFinishedHandler(MoveResult a_MoveResult);

        /// <summary>
        /// Describes the result of a step along the path.
        /// </summary>
        private enum EMovePathResult
        {
            MovedAlongPath, ///< Nothing noteworthy happened.
            PathEndReached, ///< The last node in the path was reached.
            PathNodeOccupied ///< A node in the path was occupied by another unit, we need to stop.
        }

        private TilePathChain m_CurrentPath;
        private TilePathPosition m_CurrentPathPosition;
        private float m_CurrentPathNodeProgress;

        private AxialCoordinate m_GridPosition;
        private AxialCoordinate m_MovingToGridPosition;
        private AxialCoordinate m_MovingFromGridPosition;

        /// <summary>
        /// Reset at each node so the next tile is claimed only once per step.
        /// </summary>
        private bool m_MoveHasOccupiedMovingToNode;

        private HexGrid m_Grid;

        private List<OnMoveFinishedHandler> m_MoveFinishedHandlers = new List<OnMoveFinishedHandler>();

        public AxialCoordinate GridPosition
        {
            get { return m_GridPosition; }
        }

        /* lifetime */

        public override void Initialize()
        {
            base.Initialize();

            m_Grid = MonoSingleton<BattleManager>.GetInstance().Grid;
            AxialCoordinate gridPosition = m_Grid.GetGridPositionForWorldPosition(transform.position);
            m_GridPosition = gridPosition;

            OccupyGridPosition(gridPosition);
        }

        public override void OnUnitDestroyed()
        {
            base.OnUnitDestroyed();
            // A downed unit has already released its tile, so releasing it again is skipped.
            if (BattleUnitComponent.Statistics.IsAlive())
            {
                ReleaseGridPosition(m_GridPosition);
            }
        }

        public override void UpdateSimulation(float a_DeltaTime)
        {
            base.UpdateSimulation(a_DeltaTime);

            if (m_CurrentPath != null)
            {
                // Progress is in nodes, so speed is measured in nodes per second. For example, 2
                // nodes/s over 0.1 s gives 0.2 of a node.
                MoveAlongPathChain(m_CurrentPath, a_DeltaTime * BattleUnitComponent.Statistics.GetMovementSpeed());
            }
        }

        /* state handling */

        /// <summary>
        /// Will start moving along the supplied path. Insures that we have "activated" our self to the target path
        /// node.
        /// </summary>
        /// <param name="a_Path"> The path which we would like to follow.</param>
        public void MoveAlongPath(TilePathChain a_Path)
        {
            Assert.Check(a_Path.IsValid(), "Trying to move along an invalid path!");
            Assert.Check(a_Path.GetWaypointByIndex(0).m_GridStart == BattleUnitComponent.GridPosition, "Trying to move along a path that does not start at the unit's position");

            m_CurrentPath = a_Path;
            // Node index -1 with progress 1 makes the first update step to node 0 immediately,
            // which sets up the first from and to tiles.
            m_CurrentPathPosition = new TilePathPosition(0, -1);

            m_CurrentPathNodeProgress = 1.0f;

            m_MovingToGridPosition = m_GridPosition;
            m_MovingFromGridPosition = m_GridPosition;

            m_MoveHasOccupiedMovingToNode = false;
        }

        public bool IsMoving()
        {
            //NOTE: we do not use the isMoving flag because we would have to guarantee that it is reset when we stop moving.
            return (m_CurrentPath != null);
        }

        public TilePathChain GetCurrentPath()
        {
            return m_CurrentPath;
        }

        public TilePathPosition GetCurrentPathPosition()
        {
            return m_CurrentPathPosition;
        }

        /// <summary>
        /// Returns the time in seconds required to travel to the end of the current path.<br/>
        /// Provides no guarantee for the movement time just being the absolut end of the path.
        /// </summary>
        /// <returns>The time in seconds require to travel to the end of the current path.</returns>
        public float CalculateTimeToEndOfPath()
        {
            // Example: 3 nodes remaining with progress 0.4 at speed 2 gives (3 − 0.4)/2 = 1.3 s.
            return
                (
                    m_CurrentPath.GetNumberOfNodesBetween(GetCurrentPathPosition(), m_CurrentPath.GetEnd())
                    - m_CurrentPathNodeProgress
                )
                / BattleUnitComponent.Statistics.GetMovementSpeed();
        }

        public float GetCurrentNodeProgress()
        {
            return m_CurrentPathNodeProgress;
        }

        public void StopMovement()
        {
            if (IsMoving())
            {
                StopMovement(EMoveResult.MovementStopped);
            }
        }

        /// <summary>
        /// Stops the movement along the current path. This can happen if we reach the end of the path or something interrupts us.<br/>
        /// E.g. running into another unit on a node in our path. <br/>
        /// Asserts if we are not currently moving
        /// </summary>
        private void StopMovement(EMoveResult a_MoveResult)
        {
            Assert.Check(IsMoving(), "Movement is stopped, but we are not moving");
            // Movement must end on a tile this unit owns. This holds because the tile is claimed
            // before the unit's position changes.
            Assert.Check(m_Grid.FindOccupyingBattleUnit(m_GridPosition) == BattleUnitComponent, 
                         "Movement is stopped on a grid which is not occupied by the current unit"
            );

            // Snaps to the tile centre, which drops any partial interpolation.
            transform.position = m_Grid.GetWorldPositionForGridPosition(m_GridPosition);

            m_CurrentPath = null;
            m_CurrentPathPosition = null;

            MoveResult moveResult = new MoveResult(a_MoveResult, m_MovingFromGridPosition, m_MovingToGridPosition);

            OnMoveFinished(moveResult);
        }

        /// <summary>
        /// Moves along the supplied path chain a certain amount. Asserts internally if we are not currently moving.
        /// Uses MoveAlongPath internally.<br/>
        /// <b>Will stop the movement</b> if one of the path chains other paths is reached or a position is occupied by a unit.
        /// </summary>
        /// <param name="a_WaypointPath">The entire chain of paths one would like to follow.</param>
        /// <param name="a_Movement">The amount of distance one would like to move along the path.</param>
        private void MoveAlongPathChain(TilePathChain a_WaypointPath, float a_Movement)
        {
            Assert.Check(IsMoving(),
                         "Trying to update MoveAlongPathChain but we are not moving"
            );

            TilePath currentTilePath =  m_CurrentPath.GetWaypointByIndex(m_CurrentPathPosition.WaypointIndex).m_Path;

            EMovePathResult  movePathResult = MoveAlongPath(currentTilePath, a_Movement);

            // When one waypoint path ends, movement continues on the next path in the chain. Each
            // next path needs at least two nodes for indices 0 and 1.
            if (movePathResult == EMovePathResult.PathEndReached)
            {
                m_CurrentPathPosition.WaypointIndex++;

                if (m_CurrentPathPosition.WaypointIndex < m_CurrentPath.GetWaypointCount())
                {
                    TilePath nextTilePath = m_CurrentPath.GetWaypointByIndex(m_CurrentPathPosition.WaypointIndex).m_Path;

                    m_MovingFromGridPosition = nextTilePath.GetByIndex(0).GridCoordinates;
                    m_MovingToGridPosition = nextTilePath.GetByIndex(1).GridCoordinates;
                }
                else
                {
                    StopMovement(EMoveResult.Success);
                }
            }
            else if (movePathResult == EMovePathResult.PathNodeOccupied)
            {
                // The collision signals can reach handlers that already stopped this unit, so
                // IsMoving is checked again.
                if (IsMoving())
                {
                    StopMovement(EMoveResult.Error_PathNodeOccupied);
                }
            }
        }

        /// <summary>
        /// Moves along the supplied path for the specified distance.<br/>
        /// This function returns whether or not the given movement is enough to luanche the unit beyond
        /// the current path.<br/>
        /// <br/>
        /// Internally this function has V2 and V3 x/z and y positions. This might seem a bit odd, 
        /// but this is in fact due to the Y coordinate <b>currently not relying on</b> the movement and will be
        /// fixed on end. (Items below will remain at y=0)
        /// </summary>
        /// <param name="a_Path">The path along which the unit is moving</param>
        /// <param name="a_Movement">The amount of distance one would like to move along the path.</param>
        /// <returns>The result of the step: moved along, path end reached or path node occupied</returns>
        private EMovePathResult MoveAlongPath(TilePath a_Path, float a_Movement)
        {
            EMovePathResult movePathResult = EMovePathResult.MovedAlongPath;

            m_CurrentPathNodeProgress += a_Movement;

            if (m_CurrentPathNodeProgress >= 1.0f && (m_MoveHasOccupiedMovingToNode || m_MovingToGridPosition == m_GridPosition))
            {
                m_CurrentPathPosition.PathNodeIndex++;
                // Leftover progress is carried over, e.g. 1.3 becomes 0.3 into the next node. Only
                // one node is advanced per update, so large steps lag behind.
                m_CurrentPathNodeProgress -= 1.0f;
                m_MoveHasOccupiedMovingToNode = false;

                if (m_CurrentPathPosition.PathNodeIndex < a_Path.GetPathLength() - 1)
                {
                    AxialCoordinate nextGridCoordinate = a_Path.GetByIndex(m_CurrentPathPosition.PathNodeIndex + 1).GridCoordinates;

                    m_MovingFromGridPosition = m_MovingToGridPosition;
                    m_MovingToGridPosition = nextGridCoordinate;
                }
                else
                {
                    // Found the end.
                    transform.position = a_Path.GetByIndex(a_Path.GetPathLength() - 1).WorldCoordinates;

                    // The index is reset so that the next path in the chain starts at its first
                    // node.
                    m_CurrentPathPosition.PathNodeIndex = 0;
                    movePathResult = EMovePathResult.PathEndReached;
                }
            }

            if (movePathResult == EMovePathResult.MovedAlongPath)
            {
                Vector3 prevPosition = a_Path.GetByIndex(m_CurrentPathPosition.PathNodeIndex).WorldCoordinates;
                Vector3 nextPosition = a_Path.GetByIndex(m_CurrentPathPosition.PathNodeIndex + 1).WorldCoordinates;
                transform.position = Vector3.Lerp(prevPosition, nextPosition, m_CurrentPathNodeProgress);

			    transform.forward = (nextPosition - prevPosition).normalized;

                // The tile is switched at the halfway point: the old tile is released and the new
                // one claimed in one step, so the unit always holds exactly one tile.
                if (!m_MoveHasOccupiedMovingToNode && m_CurrentPathNodeProgress > 0.5f)
                {
                    if (m_Grid.GridPositionCanBeOccupied(m_MovingToGridPosition))
                    {
                        // Occupy and swap.
                        ReleaseGridPosition(m_MovingFromGridPosition);
                        OccupyGridPosition(m_MovingToGridPosition);
                        SetGridPosition(m_MovingToGridPosition);

                        m_MoveHasOccupiedMovingToNode = true;
                    }
                    else
                    {
                        BattleUnit otherBattleUnit = m_Grid.FindOccupyingBattleUnit(m_MovingToGridPosition);
                        BattleUnitComponent.UnitMessageSignaller.Signal<BattleUnitCollided>(new BattleUnitCollided(otherBattleUnit, true));
                        otherBattleUnit.UnitMessageSignaller.Signal<BattleUnitCollided>(new BattleUnitCollided(BattleUnitComponent, false));
                        // The unit stays on its current tile. Both units are notified, and the
                        // flag says which of the two was the mover.
                        movePathResult = EMovePathResult.PathNodeOccupied;
                    }
                }
            }

            return movePathResult;
        }

        private void OnMoveFinished(MoveResult a_MoveResult)
        {
            // Handlers are called from a copy, so a handler can register or deregister during the
            // callback.
            OnMoveFinishedHandler[] moveFinishedHandlers = m_MoveFinishedHandlers.ToArray();
            foreach (OnMoveFinishedHandler moveFinishedHandler in moveFinishedHandlers)
            {
                moveFinishedHandler(a_MoveResult);
            }
        }

        public void RegisterOnMoveFinishedHandler(OnMoveFinishedHandler a_Handler)
        {
            Assert.Check(!m_MoveFinishedHandlers.Contains(a_Handler), "Trying to register duplicate move finished handler");

            m_MoveFinishedHandlers.Add(a_Handler);
        }

        public void DeregisterOnMoveFinishedHandler(OnMoveFinishedHandler a_Handler)
        {
            Assert.Check(m_MoveFinishedHandlers.Contains(a_Handler),
                         "Trying to deregister move finished handler that is not registered"
            );

            m_MoveFinishedHandlers.Remove(a_Handler);
        }

        private void SetGridPosition(AxialCoordinate a_GridPosition)
        {
            if (a_GridPosition != m_GridPosition)
            {
                m_GridPosition = a_GridPosition;
            }
        }

        /// <summary>
        /// Movement is stopped before the tile is released, because StopMovement asserts that this
        /// unit still occupies m_GridPosition.
        /// </summary>
        public void OnDownedStatusInflicted()
        {
            //Are we moving? stop!
            if (IsMoving())
            {
                StopMovement(EMoveResult.UnitDied);
            }

            ReleaseGridPosition(m_GridPosition);
        }

        public void OnDownedStatusCured()
        {
            // The unit takes its tile back after a revive. Another unit may have moved onto it
            // while it was downed.
            Assert.Check(m_Grid.GridPositionCanBeOccupied(m_GridPosition), "Downed status was cured but battle unit is not on a free grid position");

            OccupyGridPosition(m_GridPosition);
        }

        private void OccupyGridPosition(AxialCoordinate a_Coordinate)
        {
            m_Grid.OccupyGridPosition(a_Coordinate, BattleUnitComponent);
        }

        private void ReleaseGridPosition(AxialCoordinate a_Coordinate)
        {
            m_Grid.ReleaseGridPosition(a_Coordinate, BattleUnitComponent);
        }
    }
}
