using System.Collections.Generic;
using DalreDex.BattleSystem.BattleAbility.Effect;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using UnityEngine;


namespace DalreDex.BattleSystem.BattleAbility
{
    //! This class represents ability instances that will occupy tiles on the battle grid
    //! and apply effects to (enemy or allied) units that enter such a tile or that are already sitting
    //! on such at tile.
    public class BattleAbilityTileEffectOverTimeInstance : BattleEntity
    {
        //! Target effect entry class
        //! This is used to keep track of how long a certain battle unit is already under the effect
        //! of the effect over time ability
        class TargetEffectEntry
        {
            // Battle unit affected by the effects (null if this entry is for the entire target area)
            public BattleUnit m_BattleUnit;

            // List of targets that the effects should be applied to
            //! This is for instances where all enemies in this area should be targeted at once with accumulated effects
            //! If m_BattleUnit is specified, this must be null and only the effects for this specific unit will be applied.
            public TargetList m_TargetList;

            // Timer that counts down to the next effect application
            public float m_Timer;
        }

        //! Target area coordinate list
        private CoordinateList m_AffectedTileList;

        //! Effects to apply over time
        private EffectBase[] m_Effects;

        //! Tick time in seconds, effects will be applied each tick
        private float m_TickTime = 1.0f;

        //! Source where these over time effects are coming from
        private BattleUnit m_SourceUnit;

        //! Lifetime of this actor
        private float m_LifeTime;

        //! How long we already exist
        private float m_TimeAlive;

        //! Currently active list of target effect entries
        private List<TargetEffectEntry> m_ActiveUnitEffects = new List<TargetEffectEntry>();

        //! Battle units that entered the area this frame
        private List<BattleUnit> m_BattleUnitsEntered = new List<BattleUnit>(8);

        //! Battle units that left the area
        private List<BattleUnit> m_BattleUnitsLeft = new List<BattleUnit>(8);

        //! Net entries minus leaves of each unit in this frame, reused every update
        private Dictionary<BattleUnit, int> m_NetCounts = new Dictionary<BattleUnit, int>();

        //! Constructor
        public BattleAbilityTileEffectOverTimeInstance()
        {
        }

        //! Initialize the effect over time instance
        //! \param The target coordinates contained in the area of effect
        //! \param a_Effects Effects to apply to contained units every tick time period
        //! \param a_TickTime Seconds between each execution of the effects
        public void Initialize(CoordinateList a_AffectedTiles, float a_LifeTime, float a_TickTime, EffectBase[] a_Effects, BattleUnit a_SourceUnit)
        {
            m_AffectedTileList = a_AffectedTiles;
            m_Effects = a_Effects;
            m_SourceUnit = a_SourceUnit;
            m_LifeTime = a_LifeTime;
            m_TickTime = a_TickTime;

            Assert.Check(m_TickTime > 0.0f, "Effect over time tick time cannot be lower or equal to zero");
        }

        //! Called when this actor gets activated for the first time
        protected override void OnStart()
        {
            base.OnStart();

            // Create the initial target effect entry that is used for all area targets
            TargetEffectEntry newEntry = new TargetEffectEntry();
            newEntry.m_BattleUnit = null;
            newEntry.m_TargetList = new TargetList();
            // The timer starts at the tick time, so the first application happens on the first
            // update whose delta pushes it strictly above the tick time.
            newEntry.m_Timer = m_TickTime;

            HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;

            // Build a target list for the entire area using the grid coordinate list
            foreach (AxialCoordinate coord in m_AffectedTileList)
            {
                // Area targets carry no unit; the effects themselves skip or handle entries whose
                // TargetUnit is null.
                TargetEntry targetEntry = new TargetEntry(coord, null);
                newEntry.m_TargetList.AddTarget(targetEntry);

                BattleUnit occupyingUnit = grid.FindOccupyingBattleUnit(coord);
                if (occupyingUnit != null)
                {
                    // Units already standing in the area are queued as entered, so they get their
                    // own entry on the first update, just like units that walk in later.
                    m_BattleUnitsEntered.Add(occupyingUnit);
                }
            }
            m_ActiveUnitEffects.Add(newEntry);

            // Subscriptions happen after the initial scan, so occupants found above are not queued
            // a second time by an event.
            grid.OnGridPositionOccupied += OnGridPositionOccupied;
            grid.OnGridPositionReleased += OnGridPositionReleased;
        }

        //! Called when this actor gets destroyed
        protected override void OnEntityDestroyed()
        {
            base.OnEntityDestroyed();

            HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;
            // Unsubscribing is required; otherwise the grid keeps calling into this destroyed
            // instance and keeps it alive.
            grid.OnGridPositionOccupied -= OnGridPositionOccupied;
            grid.OnGridPositionReleased -= OnGridPositionReleased;
        }

        //! Called each (fixed) update
        public override void UpdateSimulation(float a_DeltaTime)
        {
            // Pending enter and leave events are resolved before ticking, so a unit that entered
            // this frame is already ticked in the same update.
            ProcessEnteredAndLeftLists();
            UpdateActiveEffects(a_DeltaTime);

            m_TimeAlive += a_DeltaTime;

            // Strictly greater, so an instance whose time alive exactly equals its lifetime still
            // gets one more update.
            if (m_TimeAlive > m_LifeTime)
            {
                DestroyEntity();
            }
        }


        //! Go through the lists of battle units that entered and left this battle unit this frame and process them
        //! This needs to be decoupled from the actual grid events as battle units can be placed and moved in
        //! any order and we want to ensure that things that happene in one frame are balanced out.
        void ProcessEnteredAndLeftLists()
        {
            // Entries and leaves of a unit in one frame are balanced against each other; only the
            // net result registers or deregisters it.
            foreach (BattleUnit unit in m_BattleUnitsEntered)
            {
                int count;
                m_NetCounts.TryGetValue(unit, out count);
                m_NetCounts[unit] = count + 1;
            }
            foreach (BattleUnit unit in m_BattleUnitsLeft)
            {
                int count;
                m_NetCounts.TryGetValue(unit, out count);
                m_NetCounts[unit] = count - 1;
            }
            foreach (KeyValuePair<BattleUnit, int> pair in m_NetCounts)
            {
                if (pair.Value > 0)
                {
                    RegisterActiveUnit(pair.Key);
                }
                else if (pair.Value < 0)
                {
                    DeregisterActiveUnit(pair.Key);
                }
            }

            // Both lists are cleared together once the frame's events have been balanced.
            m_BattleUnitsEntered.Clear();
            m_BattleUnitsLeft.Clear();
            m_NetCounts.Clear();
        }

        void RegisterActiveUnit(BattleUnit a_Unit)
        {
            // Registering the same unit twice would make it tick twice per period, so duplicates
            // are rejected.
            Assert.Check(m_ActiveUnitEffects.Find((TargetEffectEntry obj) => obj.m_BattleUnit == a_Unit) == null,
                "Battle unit wants to be registered at effect over time instance but is already active in the effect.");

            TargetEffectEntry newEntry = new TargetEffectEntry();
            newEntry.m_BattleUnit = a_Unit;
            newEntry.m_Timer = m_TickTime;
            newEntry.m_TargetList = null;
            m_ActiveUnitEffects.Add(newEntry);
        }

        void DeregisterActiveUnit(BattleUnit a_Unit)
        {
            // Find returns null if the unit has no entry; the assert reports it, and Remove(null)
            // then removes nothing.
            TargetEffectEntry foundEntry = m_ActiveUnitEffects.Find((TargetEffectEntry obj) => obj.m_BattleUnit == a_Unit);
            Assert.Check(foundEntry != null, "Battle unit left effect over time instance but is not active in the effect");

            m_ActiveUnitEffects.Remove(foundEntry);
        }

        void OnGridPositionOccupied(AxialCoordinate a_Coordinate, BattleUnit a_BattleUnit)
        {
            // Only events on tiles of this area matter; everything else on the grid is ignored.
            if (m_AffectedTileList.ContainsCoordinate(a_Coordinate))
            {
                m_BattleUnitsEntered.Add(a_BattleUnit);
            }
        }

        void OnGridPositionReleased(AxialCoordinate a_Coordinate, BattleUnit a_BattleUnit)
        {
            if (m_AffectedTileList.ContainsCoordinate(a_Coordinate))
            {
                m_BattleUnitsLeft.Add(a_BattleUnit);
            }
        }

        void UpdateActiveEffects(float a_DeltaTime)
        {
            foreach (TargetEffectEntry entry in m_ActiveUnitEffects)
            {
                entry.m_Timer += a_DeltaTime;

                // A while loop, not an if, so a large delta applies every tick it covers, for
                // example a delta of 2.5 with a tick time of 1 applies twice and leaves 0.5 plus
                // the carried time.
                while (entry.m_Timer > m_TickTime)
                {
                    TargetList currentTargetList = entry.m_TargetList;
                    if (currentTargetList == null)
                    {
                        Assert.Check(entry.m_BattleUnit != null, "We cannot have no target list and no battle unit");
                        // The unit's position is read at every tick, so a unit that moves within
                        // the area is hit on its current tile.
                        currentTargetList = new TargetList(new TargetEntry(entry.m_BattleUnit.GridPosition, entry.m_BattleUnit));
                    }

                    // Apply effects
                    for (int i = 0; i < m_Effects.Length; ++i)
                    {
                        m_Effects[i].ApplyEffects(m_SourceUnit, currentTargetList);
                    }

                    // Subtracting instead of resetting keeps the leftover time, so the ticks do
                    // not drift.
                    entry.m_Timer -= m_TickTime;
                }
            }
        }
    }
}
