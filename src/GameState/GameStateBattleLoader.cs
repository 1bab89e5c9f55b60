//////////////////////////////////////////////////////////////////////
// GameStateBattleLoader.cs
// 
// Battle loader game state.
// Responsible for battle setup
//
// Date:   09/06/2014
//////////////////////////////////////////////////////////////////////

using UnityEngine;
using DalreDex.StaticData;
using DalreDex.Core;
using DalreDex.BattleSystem;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.WinLossCondition;
using DalreDex.CameraSystem;
using DalreDex.Party;
using DalreDex.UserInterface;


namespace DalreDex.GameState
{
    //////////////////////////////////////////////////////////////////////
    /// GameStateBattleLoader
    //////////////////////////////////////////////////////////////////////
    public class GameStateBattleLoader : GameStateBase
    {
        //////////////////////////////////////////////////////////////////////
        /// Constants / ctors
        //////////////////////////////////////////////////////////////////////
        private const EFactionID PLAYER_PARTY_FACTION_ID = EFactionID.Player;

        /// <summary>
        /// The encounter is looked up by the enum's name, so each EEncounterID value needs static
        /// data keyed by that exact text.
        /// </summary>
        public GameStateBattleLoader(GameStateParametersBattleLoader a_Parameters) : base(EGameStateType.BattleLoader)
        {
            // Party data may be null, as when the initializer boots straight into a battle. The
            // BattleResult is only carried through to the battle state's parameters.
            m_EncounterData = StaticDataManager.GetData<EncounterData>(a_Parameters.EncounterType.ToString());
            m_PartyManager = a_Parameters.PartyData;
            m_Result = a_Parameters.BattleResult;
        }

        //////////////////////////////////////////////////////////////////////
        /// GameStateBase functionality
        //////////////////////////////////////////////////////////////////////
        public override void OnEnterGameState(GameStateBase a_PreviousGameState)
        {
            //Nothing to do
        }

        public override void UpdateGameState()
        {
            // Each call runs one loading stage and then advances m_LoadingState with ++, so the
            // stages run in the enum's declared order, at most one per call. WaitForScreenFade is
            // left only through the fade callback.
            switch(m_LoadingState)
            {
                case LoadingState.CreatingGrid:
                    // The GUI stays disabled from here until the Finished stage enables it again,
                    // just before the handover to the battle state.
                    UserInterfaceManager.GetInstance().DisableGUI();

                    //Create battle manager singleton
                    CreateBattleManager();

                    //Create battle grid and hand it over to the battle manager
                    HexGrid battleGrid = CreateBattleGrid();
                    // The grid has to be on the battle manager before the CreatingUnits stage,
                    // because every spawn location is requested from m_BattleManager.Grid.
                    m_BattleManager.SetGrid(battleGrid);
                    m_LoadingState++;
                    break;

                case LoadingState.LoadingAdditionalData:
                    //Load win/loss conditions
                    m_WinCondition = WinLossConditionFactory.CreateFromStaticData(m_EncounterData.WinCondition);
                    // Both conditions are built from the encounter's static data through the
                    // factory. They are only kept here to be passed to the battle state.
                    m_LossCondition = WinLossConditionFactory.CreateFromStaticData(m_EncounterData.LossCondition);

                    m_LoadingState++;
                    break;

                case LoadingState.CreatingUnits:
                    //Create all battle units
                        foreach(EncounterData.SpawnDefinition spawnDef in m_EncounterData.Spawns)
                        {
                            // Encounter spawns are placed first and party members after them. Each
                            // unit asks the grid for a free location when it is created.
                            CreateUnitsForSpawn(spawnDef);
                        }
                        // Null when the loader was started with a bare encounter. In that case
                        // only the encounter's spawns fill the battle.
                        if(m_PartyManager != null)
                        {
                            CreatePartyUnits(m_EncounterData.PlayerSpawnLocation, m_PartyManager);
                        }

                    m_LoadingState++;
                    break;
                
                case LoadingState.FadeScreen:
                    // The manipulator is activated, given one update with zero elapsed time and
                    // then deactivated, so it has run once on the new grid before the fade begins.
                    // It is handed to the battle state deactivated.
                    m_CameraManipulator = new CameraManipulatorBattle(m_BattleManager.Grid);
                    m_CameraManipulator.Activate();
                    m_CameraManipulator.Update(0.0f);
                    m_CameraManipulator.Deactivate();

                    // The loader then sits in WaitForScreenFade until the transition calls
                    // OnScreenFadeFinished.
                    CameraManager.GetInstance().TransitionManager.StartTransition(ETransitionType.FadeFromBlack,
                                                                                  OnScreenFadeFinished);

                    m_LoadingState++;
                    break;
                
                case LoadingState.WaitForScreenFade:
                    //Nothing to do, wait for the screen to fade
                    break;

                case LoadingState.Finished:
                    UserInterfaceManager.GetInstance().EnableGUI();
                    // Replaces this loader with the battle state. It passes everything built here,
                    // plus the XP total summed while the encounter's units were created.
                    GameStateManager.GetInstance().ChangeGameState(EGameStateType.BattleLoader,
                                                                   new GameStateParametersBattle(
                                                                                                  m_BattleManager,
                                                                                                  m_WinCondition,
                                                                                                  m_LossCondition,
                                                                                                  m_CameraManipulator,
                                                                                                  m_PartyManager,
                                                                                                  m_VictoryXPReward,
                                                                                                  m_Result));
                    break;

                default:
                    // Reached only if m_LoadingState holds a value outside the enum.
                    Assert.Fail("Unknown battle loading state " + m_LoadingState);
                    break;
            }
        }

        /// <summary>
        /// Fade callback that moves WaitForScreenFade on to Finished. The next UpdateGameState acts
        /// on it.
        /// </summary>
        private void OnScreenFadeFinished()
        {
            //Go to the next loading state
            m_LoadingState++;
        }

        //////////////////////////////////////////////////////////////////////
        /// Loading helpers
        //////////////////////////////////////////////////////////////////////
        private void CreateBattleManager()
        {
            // A battle manager left over from an earlier battle trips this assert, so the previous
            // one must be gone before a new battle loads.
            Assert.Check(!MonoSingleton<BattleManager>.HasInstance(), "Battle manager already exists");
            m_BattleManager = BattleManager.Create();
        }

        private HexGrid CreateBattleGrid()
        {
            //Create the grid and component
            GameObject gridObject = new GameObject("BattleGrid");
            // The grid lives on a new scene object named BattleGrid and is filled from the
            // definition prefab named by the encounter.
            HexGrid grid = gridObject.AddComponent<HexGrid>();
            {
                //Load grid definition on builder
                HexGridDefinition gridDefinition = GetHexGridDefinition(m_EncounterData.GridDefinitionName);

                //Give data to grid component
                grid.CreateGrid(gridDefinition);
            }


            return grid;
        }

        private HexGridDefinition GetHexGridDefinition(string  a_GridName)
        {
            //Load the prefab from resources
            GameObject gridDefinitionPrefab = Resources.Load<GameObject>("BattleSystem/GridDefinitions/" + a_GridName);
            // The path is relative to a Resources folder, so a grid named Arena loads
            // BattleSystem/GridDefinitions/Arena. The component is then read from the loaded
            // prefab asset without instantiating it.
            Assert.Check(gridDefinitionPrefab != null, "Could not get HexGridDefinition with name " + a_GridName);

            HexGridDefinition gridDefinition = gridDefinitionPrefab.GetComponent<HexGridDefinition>();
            return gridDefinition;
        }

        private void CreatePartyUnits(string a_PlayerSpawnID, PartyManager a_PartyManager)
        {
            // One hash of the encounter's player spawn ID is shared by all party members. The grid
            // is asked for a free location again for each member, after the previous member's unit
            // has been created.
            HashCode spawnID = new HashCode(a_PlayerSpawnID);
            foreach(PartyMember member in a_PartyManager.GetPartyMembers())
            {
                //Do not add units that are downed
                if(!member.Stats.HasStatusEffect(DalreDex.Statistics.EStatusEffectType.Downed))
                {
                    //Find valid spawning location
                    var spawnCoordinate = m_BattleManager.Grid.GetFreeSpawnLocation(spawnID);

                    //Create the battle unit
                    BattleUnitFactory.CreateBattleUnit(member,
                                                        spawnCoordinate,
                                                        PLAYER_PARTY_FACTION_ID);
                }
            }
        }

        private void CreateUnitsForSpawn(EncounterData.SpawnDefinition a_SpawnDefinition)
        {
            // Unity's integer Random.Range excludes its maximum, hence the +1. With MinCount 2 and
            // MaxCount 4 the call is Range(2, 5), which gives 2, 3 or 4 units. Each unit gets its
            // own location and its own weighted type roll.
            int count = Random.Range(a_SpawnDefinition.MinCount, a_SpawnDefinition.MaxCount + 1);
            EFactionID factionID = a_SpawnDefinition.FactionID;
            HashCode spawnHash = new HashCode(a_SpawnDefinition.Location);
            for(int index = 0; index < count; ++index)
            {
                //Find valid spawning location
                var spawnCoordinate = m_BattleManager.Grid.GetFreeSpawnLocation(spawnHash);

                //Get the unit name
                EBattleUnitType unitType = GetRandomUnitNameToSpawn(a_SpawnDefinition);

                //Create the battle unit
                CreateBattleUnit(unitType, 
                                                    spawnCoordinate,
                                                    factionID);
            }
        }

        private EBattleUnitType GetRandomUnitNameToSpawn(EncounterData.SpawnDefinition a_SpawnDefinition)
        {
            //Count the total weight of all units
            float totalWeight = 0.0f;
            // Weighted pick: sum all weights, scale a roll in [0, 1] by that sum, then walk the
            // list subtracting each weight until the remainder fits inside one entry.
            foreach(var unitType in a_SpawnDefinition.UnitTypes)
            {
                totalWeight += unitType.Weight;
            }

            //Get a random weight between 0 and the totalWeight
            float result = Random.Range(0.0f, 1.0f) * totalWeight;

            // Fallback returned when nothing is picked. For an empty UnitTypes list the total is 0
            // and the second loop never runs.
            EBattleUnitType unitName = EBattleUnitType.Slime;

            //Go through all units and remove each unit type weight
            //Return the unit as soon as the remaining weight is <= its weight. 
            foreach(var unitType in a_SpawnDefinition.UnitTypes)
            {
                // Example with weights 1 and 3: the total is 4, and a roll of 0.5 gives 2.0. Since
                // 2.0 > 1, 1 is subtracted, leaving 1.0; then 1.0 <= 3 picks the second type. A
                // remainder landing exactly on a boundary goes to the earlier entry.
                if(result <= unitType.Weight)
                {
                    unitName = unitType.UnitType;
                    break;
                }

                result -= unitType.Weight;
            }

            return unitName;
        }

        private void CreateBattleUnit(EBattleUnitType a_UnitType, 
                                                   AxialCoordinate a_GridPosition, 
                                                   EFactionID a_FactionID)
        {
            // Unit static data is looked up by the enum's name, like the encounter in the
            // constructor. Every unit made from an encounter spawn adds its XPReward to the
            // victory total whatever its faction; party units go through the other factory
            // overload and add nothing.
            BattleUnitData unitData = StaticDataManager.GetData<BattleUnitData>(a_UnitType.ToString());

            //Store XP reward for all enemies
            m_VictoryXPReward += (uint)unitData.XPReward;

            BattleUnitFactory.CreateBattleUnit(unitData, a_GridPosition, a_FactionID);
        }

        //////////////////////////////////////////////////////////////////////
        /// Members
        //////////////////////////////////////////////////////////////////////
        private BattleManager m_BattleManager;
        /// <summary>
        /// Starts at CreatingGrid, the enum's first value, so a new loader begins with the first
        /// stage.
        /// </summary>
        private LoadingState m_LoadingState;

        private EncounterData m_EncounterData;
        private PartyManager m_PartyManager;
        private BattleResult m_Result;
        private CameraManipulatorBattle m_CameraManipulator;

        private WinLossConditionBase m_WinCondition;
        private WinLossConditionBase m_LossCondition;

        /// <summary>
        /// Sum of XPReward over encounter-spawned units, starting at 0 and passed to the battle
        /// state when loading finishes.
        /// </summary>
        private uint m_VictoryXPReward;

        //////////////////////////////////////////////////////////////////////
        /// Enums
        //////////////////////////////////////////////////////////////////////
        private enum LoadingState
        {
            /// <summary>
            /// The declared order is the run order, because UpdateGameState advances with ++.
            /// Reordering or inserting values changes the loading sequence.
            /// </summary>
            CreatingGrid,
            LoadingAdditionalData,
            CreatingUnits,
            FadeScreen,
            WaitForScreenFade,
            Finished
        }
    }
}
