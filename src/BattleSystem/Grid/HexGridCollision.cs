/*
 * Tracks, for each grid coordinate, a collision entry holding whether the position is free,
 * blocked or occupied and which battle unit stands there. Entries are added once per position and
 * erased when their tile goes away. Paired OccupyGridPosition and ReleaseGridPosition calls move
 * an entry between FREE and OCCUPIED, and each asserts its preconditions. A lookup of a position
 * with no entry hits an assertion instead of returning a default. HexGrid builds one of these per
 * grid and can hand out independent copies through Clone.
 */
using System;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using System.Collections.Generic;

namespace DalreDex.BattleSystem.Grid
{
    public class HexGridCollision
    {
        /// <summary>
        /// Collison entry
        /// </summary>
        public class CollisionEntry : ICloneable
        {
            public EGridState m_GridState;
            public AxialCoordinate m_GridPosition;
            public BattleUnit m_OccupyingBattleUnit;

            /// <summary>
            /// Assigns the three fields into a new entry, so a copy's state and occupant can change
            /// without touching this entry; the occupying unit itself is not cloned.
            /// </summary>
            public object Clone()
            {
                return new CollisionEntry()
                {
                    m_GridState = this.m_GridState,
                    m_GridPosition = this.m_GridPosition,
                    m_OccupyingBattleUnit = this.m_OccupyingBattleUnit
                };
            }
        }

        private Dictionary<AxialCoordinate, CollisionEntry> m_GridState = new Dictionary<AxialCoordinate, CollisionEntry>();

        public HexGridCollision(int a_NumberOfTiles)
        {
            m_GridState = new Dictionary<AxialCoordinate, CollisionEntry>(a_NumberOfTiles);
        }

        /// <summary>
        /// Takes the given dictionary as its own storage without copying it; Clone passes in a
        /// freshly built one.
        /// </summary>
        private HexGridCollision(Dictionary<AxialCoordinate, CollisionEntry> a_GridState)
        {
            m_GridState = a_GridState;
        }

        public void AddGridState(AxialCoordinate a_Position, EGridState a_GridState)
        {
            // Each position has at most one entry, and a new entry starts with no occupying unit.
            Assert.Check(!m_GridState.ContainsKey(a_Position), "Cannot add grid state as there is already a grid state at that position " + a_Position);

            CollisionEntry entry = new CollisionEntry();
            entry.m_GridPosition = a_Position;
            entry.m_GridState = a_GridState;

            m_GridState.Add(a_Position, entry);
        }

        public void EraseGridState(AxialCoordinate a_Position)
        {
            // Removing the entry also drops any recorded occupant, and later lookups of this
            // position assert.
            Assert.Check(m_GridState.ContainsKey(a_Position), "Could not erase grid state at position. No grid state present");
            m_GridState.Remove(a_Position);
        }

        public EGridState GetGridState(AxialCoordinate a_Position)
        {
            CollisionEntry entry = FindCollisionEntryForPosition(a_Position);
            Assert.Check(entry != null, "No grid state available for grid position " + a_Position);
            return entry.m_GridState;
        }

        public CollisionEntry GetCollisionData(AxialCoordinate a_Position)
        {
            CollisionEntry entry = FindCollisionEntryForPosition(a_Position);
            Assert.Check(entry != null, "No grid state available for grid position " + a_Position);
            return entry;
        }

        public void SetGridState(AxialCoordinate a_Position, EGridState a_GridState)
        {
            CollisionEntry entry = FindCollisionEntryForPosition(a_Position);
            Assert.Check(entry != null, "No grid state available for grid position " + a_Position);

            entry.m_GridState = a_GridState;
        }

        /// <summary>
        /// Goes through GetGridState, so a position without an entry trips that assertion rather
        /// than yielding false.
        /// </summary>
        public bool HasGridState(AxialCoordinate a_Position, EGridState a_GridState)
        {
            return GetGridState(a_Position) == a_GridState;
        }

        private CollisionEntry FindCollisionEntryForPosition(AxialCoordinate a_GridPosition)
        {
            CollisionEntry targetEntry = null;
            // TryGetValue leaves the entry null when the position is missing.
            m_GridState.TryGetValue(a_GridPosition, out targetEntry);
            return targetEntry;
        }

        public void OccupyGridPosition(AxialCoordinate a_GridPosition, BattleUnit a_BattleUnit)
        {
            CollisionEntry entry = GetCollisionData(a_GridPosition);

            Assert.Check(entry != null, "Could not find collision entry for position " + a_GridPosition);
            // Together these checks require an entry with no occupant that is neither OCCUPIED nor
            // BLOCKED before it is marked OCCUPIED.
            Assert.Check(entry.m_OccupyingBattleUnit == null && entry.m_GridState != EGridState.OCCUPIED, "Trying to occupy a position that is already occupied");
            Assert.Check(entry.m_GridState != EGridState.BLOCKED, "Trying to occupy a grid position that is currently in the 'BLOCKED' state");

            entry.m_GridState = EGridState.OCCUPIED;
            entry.m_OccupyingBattleUnit = a_BattleUnit;
        }

        public void ReleaseGridPosition(AxialCoordinate a_GridPosition, BattleUnit a_BattleUnit)
        {
            CollisionEntry entry = GetCollisionData(a_GridPosition);
            // Only the unit recorded as occupant may release the position, and only while it is
            // OCCUPIED; the position then goes back to FREE.
            Assert.Check(entry.m_OccupyingBattleUnit == a_BattleUnit && entry.m_GridState == EGridState.OCCUPIED, "Trying to release a grid position that has no occupying unit");

            entry.m_GridState = EGridState.FREE;
            entry.m_OccupyingBattleUnit = null;
        }

        public HexGridCollision Clone()
        {
            // Each entry is cloned into a new dictionary, so occupying or releasing positions on
            // the copy leaves this map unchanged.
            var clonedGridStates = new Dictionary<AxialCoordinate, CollisionEntry>();

            foreach (var pair in m_GridState)
            {
                clonedGridStates.Add(pair.Key, (CollisionEntry)pair.Value.Clone());
            }

            return new HexGridCollision(clonedGridStates);
        }
    }
}
