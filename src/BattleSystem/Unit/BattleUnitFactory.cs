/*
 * Builds a battle unit GameObject, either from static BattleUnitData or from a party member. Both
 * overloads place the object at the world position of a grid cell. They add the BattleUnit and
 * then attach model, animation, movement, order, statistics, faction, ability and box collider
 * components. Only then do they call BattleUnit.Initialize with a random turn delay, portrait and
 * name. Units whose faction is not player controlled also get AI brains, attached after
 * Initialize. The party-member overload looks up static data by the member's unit type, but takes
 * stats, abilities and name from the member.
 */
using DalreDex.BattleSystem.AI;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit.Movement;
using DalreDex.Core;
using DalreDex.Party;
using DalreDex.StaticData;
using DalreDex.Statistics;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.BattleSystem.Unit
{
    public static class BattleUnitFactory
    {
        //-----------------------------------------------------------------------------

        public static void CreateBattleUnit(BattleUnitData a_BattleUnitData, AxialCoordinate a_GridPosition, EFactionID a_FactionID)
        {
            // Unit object
            GameObject unitGameObject = new GameObject("BattleUnit_" + a_BattleUnitData.BattleUnitID);
            // Converts the axial grid coordinate through the BattleManager grid, so the battle
            // manager and its grid must already exist.
            Vector3 position = MonoSingleton<BattleManager>.GetInstance().Grid.GetWorldPositionForGridPosition(a_GridPosition);
            unitGameObject.transform.position = position;
            // The BattleUnit goes on first; every helper below adds its sibling components through
            // this unit's gameObject.
            BattleUnit battleUnit = unitGameObject.AddComponent<BattleUnit>();

            // Add components
            CreateModel(battleUnit, a_BattleUnitData);
            CreateMovementComponent(battleUnit);
            CreateOrderHandlerComponent(battleUnit);
            // Static stats are first turned into a fresh UnitStatistics object so both overloads
            // can share CreateStatisticsComponent.
            CreateStatisticsComponent(battleUnit, CreateUnitStatisticsData(a_BattleUnitData.Stats));
            // The faction is set here, before Initialize, so FactionInfo is available to anything
            // that reads it afterwards.
            CreateFactionComponent(battleUnit, a_FactionID);
            CreateAbilityComponent(battleUnit, a_BattleUnitData.Abilities);
            CreateColliderComponent(battleUnit, a_BattleUnitData.ColliderSize);

            // Unity's float Random.Range includes both ends; with a minimum of 0.5 and a maximum
            // of 1.5, the delay falls anywhere from 0.5 to 1.5.
            float turnDelay = Random.Range(a_BattleUnitData.MinAddedTurnDelay, a_BattleUnitData.MaxAddedTurnDelay);
            // Runs only after every component above is attached.
            battleUnit.Initialize(turnDelay, a_BattleUnitData.PortraitImagePath, a_BattleUnitData.DisplayName);

            // The faction is looked up again here; player-controlled factions get no brains, so
            // their units carry no AIBrains.
            if (!Singleton<FactionManager>.GetInstance().GetFactionById(a_FactionID).IsPlayerControlled)
            {
                CreateBrainsComponent(battleUnit, a_BattleUnitData.AIActions);
            }
        }

        //-----------------------------------------------------------------------------

        public static void CreateBattleUnit(PartyMember a_PartyMemberData, AxialCoordinate a_GridPosition, EFactionID a_FactionID)
        {
            // Unit object
            GameObject unitGameObject = new GameObject("BattleUnit_" + a_PartyMemberData.NameLabel);
            Vector3 position = MonoSingleton<BattleManager>.GetInstance().Grid.GetWorldPositionForGridPosition(a_GridPosition);
            unitGameObject.transform.position = position;

            // Static data is keyed by the enum value's name, as returned by ToString.
            BattleUnitData data = StaticDataManager.GetData<BattleUnitData>(a_PartyMemberData.BattleUnitType.ToString());
            BattleUnit battleUnit = unitGameObject.AddComponent<BattleUnit>();

            // Add components
            CreateModel(battleUnit, data);
            CreateMovementComponent(battleUnit);
            CreateOrderHandlerComponent(battleUnit);
            // The party member's own UnitStatistics object is passed on, rather than one built
            // from static data.
            CreateStatisticsComponent(battleUnit, a_PartyMemberData.Stats);
            CreateFactionComponent(battleUnit, a_FactionID);
            // Uses the List overload, so the abilities come from what the member currently has
            // available and not from static data.
            CreateAbilityComponent(battleUnit, a_PartyMemberData.GetAvailableBattleAbilities());
            CreateColliderComponent(battleUnit, data.ColliderSize);

            float turnDelay = Random.Range(data.MinAddedTurnDelay, data.MaxAddedTurnDelay);
            // The party member's name label replaces the static DisplayName.
            battleUnit.Initialize(turnDelay, data.PortraitImagePath, a_PartyMemberData.NameLabel);

            if (!Singleton<FactionManager>.GetInstance().GetFactionById(a_FactionID).IsPlayerControlled)
            {
                CreateBrainsComponent(battleUnit, data.AIActions);
            }
        }

        //-----------------------------------------------------------------------------

        private static void CreateModel(BattleUnit a_BattleUnit, BattleUnitData a_Data)
        {
            // Resources.Load returns null when no prefab exists at that path, which the following
            // check reports.
            GameObject modelRef = Resources.Load<GameObject>(a_Data.ModelPrefab);
            Assert.Check(modelRef != null, "Unable to load model prefab at location " + a_Data.ModelPrefab);

            GameObject modelGameObject = (GameObject)GameObject.Instantiate(modelRef);
            // Parenting first and then zeroing the local position puts the model exactly at the
            // unit's origin.
            modelGameObject.transform.parent = a_BattleUnit.transform;
            modelGameObject.transform.localPosition = Vector3.zero;
            // The animations component is added together with the model.
            a_BattleUnit.gameObject.AddComponent<BattleUnitAnimations>();
        }

        //-----------------------------------------------------------------------------

        private static void CreateMovementComponent(BattleUnit a_BattleUnit)
        {
            a_BattleUnit.gameObject.AddComponent<MovementBase>();
        }

        //-----------------------------------------------------------------------------

        private static void CreateOrderHandlerComponent(BattleUnit a_BattleUnit)
        {
            a_BattleUnit.gameObject.AddComponent<BattleUnitOrderManager>();
        }

        //-----------------------------------------------------------------------------

        private static UnitStatistics CreateUnitStatisticsData(UnitStatsData a_Statistics)
        {
            UnitStatistics statistics = new UnitStatistics();
            statistics.InitializeFromStaticData(a_Statistics);
            return statistics;
        }

        //-----------------------------------------------------------------------------

        private static void CreateStatisticsComponent(BattleUnit a_BattleUnit, UnitStatistics a_StatsDefinition)
        {
            // The statistics component is created empty and then filled from the given definition.
            BattleUnitStatistics statistics = a_BattleUnit.gameObject.AddComponent<BattleUnitStatistics>();
            statistics.InitializeStatsData(a_StatsDefinition);
        }

        //-----------------------------------------------------------------------------

        private static void CreateFactionComponent(BattleUnit a_BattleUnit, EFactionID a_FactionID)
        {
            BattleUnitFaction faction = a_BattleUnit.gameObject.AddComponent<BattleUnitFaction>();
            // SetFaction both stores the id and caches the FactionInfo.
            faction.SetFaction(a_FactionID);
        }

        //-----------------------------------------------------------------------------

        private static void CreateAbilityComponent(BattleUnit a_BattleUnit, BattleUnitData.AbilityData[] a_AbilityData)
        {
            BattleUnitAbilities abilities = a_BattleUnit.gameObject.AddComponent<BattleUnitAbilities>();
            // Static ability entries are loaded through a different path than the party's ability
            // id list.
            abilities.LoadAbilitiesFromStaticData(a_AbilityData);
        }

        //-----------------------------------------------------------------------------

        private static void CreateAbilityComponent(BattleUnit a_BattleUnit, List<EBattleAbilityID> a_AbilityTypes)
        {
            BattleUnitAbilities abilities = a_BattleUnit.gameObject.AddComponent<BattleUnitAbilities>();
            abilities.LoadAbilities(a_AbilityTypes);
        }

        //-----------------------------------------------------------------------------

        private static void CreateColliderComponent(BattleUnit a_BattleUnit, Vector3 a_ColliderSize)
        {
            BoxCollider collider = a_BattleUnit.gameObject.AddComponent<BoxCollider>();
            // Only the size is set, so the box keeps the collider's default centre in the unit's
            // local space.
            collider.size = a_ColliderSize;
        }

        //-----------------------------------------------------------------------------

        private static void CreateBrainsComponent(BattleUnit a_BattleUnit, BattleUnitData.AIAction[] a_AIData)
        {
            // Non-player units must have AI action data, because the brains are built from it.
            Assert.Check(a_AIData != null, "Trying to create a battle unit " + a_BattleUnit.name + " for a non-player faction without AI Actions data");
            AIBrains brains = new AIBrains(a_BattleUnit);
            brains.InitializeFromStaticData(a_AIData);
            // The brains object is a plain object, not a component, and is handed to the unit
            // through its Brains property.
            a_BattleUnit.Brains = brains;
        }
    }
}
