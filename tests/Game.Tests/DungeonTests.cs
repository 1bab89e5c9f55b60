using System.Linq;
using System.Reflection;
using DalreDex;
using DalreDex.Core;
using DalreDex.Core.CCoroutine;
using DalreDex.Dungeon;
using DalreDex.Dungeon.Interactable;
using DalreDex.Dungeon.Level;
using DalreDex.Dungeon.UtilityAbility;
using DalreDex.Party;
using DalreDex.Saving;
using DalreDex.StaticData;
using DalreDex.Statistics;
using UnityEngine;

namespace Game.Tests
{
    public class DungeonTests
    {
        // The texts of a screen dump with their final colours (the black outline copies left out),
        // e.g. `"HP: 90 / 90" color=(1.00,1.00,1.00,1.00)`.
        private static string[] Texts(string a_Dump)
        {
            return a_Dump.Split('\n')
                .Where(l => l.StartsWith("Label") && !l.Contains("color=(0.00,0.00,0.00,1.00)"))
                .Select(l => l.Substring(l.IndexOf('"')).Trim()).ToArray();
        }

        private static bool Shows(string[] a_Texts, string a_Text)
        {
            return a_Texts.Any(t => t.StartsWith("\"" + a_Text + "\""));
        }

        [Fact]
        public void DungeonMenuTestCaseShowsTheDefaultPartyAndSwitchesPages()
        {
            TestScene.Start("--testcase", "UserInterfaceDungeonMenuTest");
            string[] texts = Texts(TestScene.Run("wait 3", "screen"));
            foreach (string text in new[] { "Alex", "HP: 90 / 90", "MP: 15 / 15", "Second Member", "HP: 70 / 70", "MP: 40 / 40",
                                            "Regenerating Drop", "10", "Heals one party member." })
            {
                Assert.True(Shows(texts, text), text);
            }
            // Revive costs 20 of Alex's 15 mana: name and cost red (dimmed while the party column has focus).
            Assert.Contains("\"Revive\" color=(0.50,0.00,0.00,1.00)", texts);
            Assert.Contains("\"20\" color=(0.50,0.00,0.00,1.00)", texts);

            // Down selects the second member, whose abilities replace Alex's.
            texts = Texts(TestScene.Run("press Down", "wait 1", "screen"));
            Assert.True(Shows(texts, "Frost") && Shows(texts, "Melt") && !Shows(texts, "Revive"));

            // Right moves into the ability page at full colour; Down selects Melt and shows its description.
            texts = Texts(TestScene.Run("press Right", "wait 1", "press Down", "wait 1", "screen"));
            Assert.Contains("\"Melt\" color=(1.00,1.00,1.00,1.00)", texts);
            Assert.True(Shows(texts, "Melts a frozen object in front of you."));

            // Back in the party column, the tab buttons switch to the statistics page and back.
            texts = Texts(TestScene.Run("press Left", "wait 1", "press MenuTabRight", "wait 1", "screen"));
            foreach (string text in new[] { "Level", "XP", "100", "Attack", "12", "Defense", "Agility" })
            {
                Assert.True(Shows(texts, text), text);
            }
            Assert.False(Shows(texts, "Melt"));
            texts = Texts(TestScene.Run("press MenuTabLeft", "wait 1", "screen"));
            Assert.True(Shows(texts, "Melt") && !Shows(texts, "Attack"));

            // Cancel in the party column closes the menu.
            Assert.Empty(Texts(TestScene.Run("press Cancel", "wait 1", "screen")));
        }

        [Fact]
        public void DefaultPartyLevelsByXPUnlocksAbilitiesAndRegainsManaByMoving()
        {
            EngineHost.Reset();
            PartyManager party = new PartyManager();
            party.CreateFromSaveChunk(new SaveGameChunkParty());

            Assert.Equal(new[] { EPartyMemberID.Alex, EPartyMemberID.MySecondPartyMember }, party.GetPartyMembers().Select(m => m.PartyMemberID));
            PartyMember magician = party.GetPartyMemberByID(EPartyMemberID.MySecondPartyMember);
            Assert.Equal(1, magician.Stats.CurrentLevel);
            Assert.Equal(new[] { EUtilityAbilityID.Frost, EUtilityAbilityID.Melt }, Abilities(magician));
            Assert.Equal(new[] { EBattleAbilityID.Fireball }, magician.GetAvailableBattleAbilities());

            // 100 XP per level: 199 is still level 1, 200 reaches level 2 and unlocks Move and PoisonVines.
            magician.Stats.AwardXP(99, null);
            Assert.Equal(2, Abilities(magician).Length);
            int reportedLevel = 0;
            magician.Stats.AwardXP(1, _Level => reportedLevel = _Level);
            Assert.Equal(2, reportedLevel);
            Assert.Equal(new[] { EUtilityAbilityID.Frost, EUtilityAbilityID.Melt, EUtilityAbilityID.Move }, Abilities(magician));
            Assert.Equal(2, magician.GetAvailableBattleAbilities().Count);

            // Mana comes back at 1% of the maximum per unit moved (40 max: 4 for 10 units), never past the maximum.
            magician.Stats.ConsumeMana(20);
            party.OnPlayerMoved(10);
            Assert.Equal(24, magician.Stats.GetCurrentMana());
            party.OnPlayerMoved(1000);
            Assert.Equal(40, magician.Stats.GetCurrentMana());
        }

        private static EUtilityAbilityID[] Abilities(PartyMember a_Member)
        {
            return Enumerable.Range(0, a_Member.UtilityAbilities.GetAbilityCount()).Select(a_Member.UtilityAbilities.GetAbilityByIndex).ToArray();
        }

        [Fact]
        public void PartyTargetedAbilitiesHealAllOrTheChosenMemberAndSpendTheCastersMana()
        {
            TestScene.Start("--state", "EmptyDebugState");
            TestScene.Run("wait 1");
            PartyManager party = new PartyManager();
            party.CreateFromSaveChunk(new SaveGameChunkParty());
            PartyMember alex = party.GetPartyMemberByID(EPartyMemberID.Alex);
            PartyMember magician = party.GetPartyMemberByID(EPartyMemberID.MySecondPartyMember);
            alex.Stats.ConsumeHealth(30);
            magician.Stats.ConsumeHealth(30);

            // Rain of Regeneration heals every member by 15 at once.
            Cast(EUtilityAbilityID.RainOfRegeneration, party, alex);
            Assert.Equal(75, alex.Stats.GetCurrentHealth());
            Assert.Equal(55, magician.Stats.GetCurrentHealth());
            Assert.Equal(0, alex.Stats.GetCurrentMana());

            // Regenerating Drop lists the wounded members; Down and Confirm pick the second one.
            Cast(EUtilityAbilityID.RegeneratingDrop, party, magician);
            Assert.Equal(40, magician.Stats.GetCurrentMana());
            TestScene.Run("press Down", "wait 1", "press Confirm", "wait 1");
            Assert.Equal(75, alex.Stats.GetCurrentHealth());
            Assert.Equal(70, magician.Stats.GetCurrentHealth());
            Assert.Equal(30, magician.Stats.GetCurrentMana());

            // Revive lists only the downed member: it cures Downed, then heals a quarter of the maximum.
            alex.Stats.ConsumeHealth(100);
            Assert.True(alex.Stats.HasStatusEffect(EStatusEffectType.Downed));
            Cast(EUtilityAbilityID.Revive, party, magician);
            TestScene.Run("press Confirm", "wait 1");
            Assert.False(alex.Stats.HasStatusEffect(EStatusEffectType.Downed));
            Assert.Equal(22.5f, alex.Stats.GetCurrentHealth());
            Assert.Equal(10, magician.Stats.GetCurrentMana());
        }

        private static void Cast(EUtilityAbilityID a_Ability, PartyManager a_Party, PartyMember a_Caster)
        {
            UtilityAbilityPartyTargeted ability = (UtilityAbilityPartyTargeted)Singleton<UtilityAbilityManager>.GetInstance().GetAbilityByID(a_Ability);
            ability.StartCasting(a_Party, a_Caster);
            TestScene.Run("wait 1");
        }

        [Fact]
        public void RandomEncounterStartsOnceTheDistanceThresholdIsReached()
        {
            EngineHost.Reset();
            int battles = 0;
            EEncounterID started = EEncounterID.AITestEncounter;
            DungeonRandomEncounterDirector director = new DungeonRandomEncounterDirector(_Encounter => { ++battles; started = _Encounter; }, ERandomEncounterTypeID.CaveEntranceRandom);

            // The threshold lies between 20 and 40 units; the distance restarts after an encounter.
            director.OnPlayerMoved(19.9f);
            Assert.Equal(0, battles);
            director.OnPlayerMoved(20.1f);
            Assert.Equal(1, battles);
            Assert.Equal(EEncounterID.TestEncounter, started);
            director.OnPlayerMoved(19.9f);
            Assert.Equal(1, battles);

            // Settings without encounters never start a battle.
            director.SetRandomEncounterType(ERandomEncounterTypeID.NoEncounters);
            director.OnPlayerMoved(1000);
            Assert.Equal(1, battles);
        }

        [Fact]
        public void MoveBlockSlidesOneCellOnItsGridAndIsRefusedBlockedOrOccupiedCells()
        {
            EngineHost.Reset();
            DungeonLevelManager level = new DungeonLevelManager(new SaveGameChunkDungeonState());

            // As a level holds them: a 3x2 move grid with cell (2,0) blocked and a floor under its
            // first row only, a block with a body on cell (0,0) as the grid's child, and the
            // player outside the grid.
            GameObject player = new GameObject("Player");
            player.tag = "Player";
            player.transform.position = new Vector3(10, 0, 10);
            InteractionMoveGrid grid = new GameObject("MoveGrid").AddComponent<InteractionMoveGrid>();
            grid.ResizeGrid(3, 2);
            grid.ToggleGridBlockedState(2, 0);
            new GameObject("Layers").AddComponent<LayerManager>();
            GameObject floor = new GameObject("Floor");
            floor.transform.position = new Vector3(1, -0.5f, 0);
            floor.AddComponent<BoxCollider>().size = new Vector3(3, 1, 1);
            GameObject blockObject = new GameObject("Block");
            blockObject.transform.parent = grid.transform;
            blockObject.transform.position = new Vector3(0, 0.5f, 0);
            blockObject.AddComponent<Rigidbody>();
            InteractionMove block = blockObject.AddComponent<InteractionMove>();
            grid.GetComponent<DungeonObject>().SetDungeonManager(level);
            blockObject.GetComponent<DungeonObject>().SetDungeonManager(level);
            EngineHost.Frame();
            Assert.Equal(InteractionMoveGrid.EGridState.InUse, grid.GetGridState(0, 0));

            Assert.True(block.Move(1, 0));
            Assert.False(block.Move(1, 0));
            for (int i = 0; i < 70; ++i)
            {
                EngineHost.Frame();
                level.UpdateDungeon();
            }
            Assert.Equal(new Vector3(1, 0.5f, 0), blockObject.transform.position);
            Assert.Equal(InteractionMoveGrid.EGridState.Free, grid.GetGridState(0, 0));
            Assert.Equal(InteractionMoveGrid.EGridState.InUse, grid.GetGridState(1, 0));

            // Refused: the blocked cell, a cell off the grid, and the cell the player stands on.
            Assert.False(block.Move(1, 0));
            Assert.False(block.Move(0, -1));
            player.transform.position = grid.GridToPosition(1, 1);
            Assert.False(block.Move(0, 1));
            Assert.True(block.Move(-1, 0));

            // Pushed onto a cell with nothing below, the block falls: it leaves the grid, frees
            // the cell and can no longer be moved.
            player.transform.position = new Vector3(10, 0, 10);
            for (int i = 0; i < 70; ++i)
            {
                EngineHost.Frame();
                level.UpdateDungeon();
            }
            Assert.True(block.Move(0, 1));
            for (int i = 0; i < 70; ++i)
            {
                EngineHost.Frame();
                level.UpdateDungeon();
            }
            Assert.NotSame(grid.transform, blockObject.transform.parent);
            Assert.Equal(InteractionMoveGrid.EGridState.Free, grid.GetGridState(0, 1));
            Assert.False(block.Move(0, -1));
        }

        /// <summary>A fresh scene whose dungeon has asked for the level and waits for its scene.</summary>
        internal static DungeonLevelManager StartLoadingLevel(string a_LevelID)
        {
            EngineHost.Reset();
            new GameObject("Coroutines").AddComponent<CCoroutineManager>();
            DungeonLevelManager level = new DungeonLevelManager(new SaveGameChunkDungeonState());
            level.LevelLoader.StartLoadingLevel(a_LevelID);
            EngineHost.Frame();
            return level;
        }

        [Fact]
        public void LoadingASavedLevelKeepsASwitchedOffObjectOffAMeltedBlockUnwalkableAndRebuildsTheMoveGridCells()
        {
            DungeonLevelManager level = StartLoadingLevel("Cave");

            // The level's scene, built while the loader waits for it: a 2x1 move grid with a crate on
            // cell (0,0) and a door, each given its id as the editor does. The crate is no
            // InteractionMove: a block rebuilds its grid itself when it is restored.
            GameObject chunk = new GameObject("Cave");
            InteractionMoveGrid grid = new GameObject("MoveGrid").AddComponent<InteractionMoveGrid>();
            grid.transform.parent = chunk.transform;
            grid.ResizeGrid(2, 1);
            DungeonObject crate = new GameObject("Crate").AddComponent<DungeonObject>();
            crate.transform.parent = grid.transform;
            DungeonObject door = new GameObject("Door").AddComponent<DungeonObject>();
            door.transform.parent = chunk.transform;
            new GameObject("Layers").AddComponent<LayerManager>();
            InteractionFrost ice = new GameObject("Ice").AddComponent<InteractionFrost>();
            ice.transform.parent = chunk.transform;
            foreach (DungeonObject placed in chunk.GetComponentsInChildren<DungeonObject>())
            {
                typeof(SavableGameObject).GetMethod("OnDrawGizmos", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(placed, null);
            }
            chunk.AddComponent<DungeonLevelChunk>();
            EngineHost.Frame();

            // In play the crate ends on cell (1,0), the door is switched off and the ice block stays
            // melted; then the game is saved.
            crate.transform.position = new Vector3(1, 0, 0);
            grid.NotifyObjectMoved();
            door.SetObjectActiveState(false);
            level.SaveDungeonState(ESaveLoadFlags.SaveAll);

            // The dungeon loader loads the save over the level as its scene holds it (all on, crate on
            // (0,0), the ice block frozen and walkable).
            crate.transform.position = Vector3.zero;
            grid.NotifyObjectMoved();
            level.SetAllObjectsActive(true);
            typeof(InteractionFrost).GetMethod("SetFrozenState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ice, new object[] { true });
            level.SavedDungeonObjectManager.LoadAllObjectsInLevel(level.LevelLoader.LoadedLevelChunk, ESaveLoadFlags.SaveAll);
            Assert.False(door.gameObject.activeSelf);
            Assert.False(ice.IsFrozen);
            Assert.Equal(MonoSingleton<LayerManager>.GetInstance().NonWalkableLayerId, ice.gameObject.layer);
            Assert.Equal(InteractionMoveGrid.EGridState.Free, grid.GetGridState(0, 0));
            Assert.Equal(InteractionMoveGrid.EGridState.InUse, grid.GetGridState(1, 0));
        }
    }
}
