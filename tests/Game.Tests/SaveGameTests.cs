/*
 * Checks the save system from stored components to whole save files. Component data written
 * through a SavableGameObject is restored onto another object. A save file written into a scratch
 * working directory is picked up by the main menu's load option, and every chunk type reads back
 * with its values. A file stamped with a newer version is refused. The file tests share two
 * helpers: WriteSaveGame builds SaveGame.sav from chunks, and InScratchDirectory gives each test
 * its own temporary working directory that is deleted afterwards.
 */
using System;
using System.IO;
using DalreDex.Core.Serialization;
using DalreDex.GameState;
using DalreDex.Party;
using DalreDex.Saving;
using DalreDex.StaticData;
using UnityEngine;

namespace Game.Tests
{
    public class SaveGameTests
    {
        // Writes SaveGame.sav into the working directory as SaveGameManager.SaveGame does: the
        // header through SaveGameFile, then the player, party and dungeon chunks.
        private static void WriteSaveGame(SaveGameChunkPlayer a_Player, PartyManager a_Party, SaveGameChunkDungeonState a_Dungeon)
        {
            SaveGameChunkParty partyChunk = new SaveGameChunkParty();
            // The party is copied into a new chunk so that it can be written next to the player
            // and dungeon chunks.
            a_Party.StoreInSaveChunk(partyChunk);
            SaveGameFile file = new SaveGameFile();
            file.OpenFileForSaving("SaveGame.sav");
            a_Player.SaveTo(file.Serializer);
            partyChunk.SaveTo(file.Serializer);
            a_Dungeon.SaveTo(file.Serializer);
            file.Close();
        }

        /// <summary>
        /// Each call gets its own temporary folder, named with a GUID. The previous directory is
        /// restored and the folder deleted even if the test throws.
        /// </summary>
        private static void InScratchDirectory(Action a_Test)
        {
            string previous = Directory.GetCurrentDirectory();
            string scratch = Path.Combine(Path.GetTempPath(), "SaveGameTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(scratch);
            Directory.SetCurrentDirectory(scratch);
            try
            {
                a_Test();
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(scratch, true);
            }
        }

        /// <summary>
        /// Built from an empty chunk; the load test finds two members in a party made this way.
        /// </summary>
        private static PartyManager DefaultParty()
        {
            PartyManager party = new PartyManager();
            party.CreateFromSaveChunk(new SaveGameChunkParty());
            return party;
        }

        /// <summary>A component that saves one number.</summary>
        private class Counter : SavableComponent
        {
            public int Value;

            protected override void SerializeData(SavableObjectSerializer a_Serializer)
            {
                a_Serializer.Serialize(ref Value);
            }
        }

        /// <summary>
        /// Holds the same data as Counter but is a separate type, so both can sit on one
        /// GameObject.
        /// </summary>
        private class OtherCounter : Counter
        {
        }

        [Fact]
        public void ComponentsSavedInAnotherOrderEachRestoreTheirOwnData()
        {
            EngineHost.Reset();
            GameObject saved = new GameObject("Saved");
            saved.AddComponent<Counter>().Value = 1;
            saved.AddComponent<OtherCounter>().Value = 2;
            MemoryStream stream = new MemoryStream();
            // No SavableGameObject is added by hand, yet GetComponent finds one, so adding a
            // savable component brings it along.
            saved.GetComponent<SavableGameObject>().SaveState(new SavableObjectSerializer(stream, ESerializerState.Write), ESaveType.DungeonPersistent);

            // The object now holds the two the other way round: each still reads its own data.
            GameObject loaded = new GameObject("Loaded");
            OtherCounter other = loaded.AddComponent<OtherCounter>();
            // The values 3 and 4 are placeholders that the restore must overwrite.
            other.Value = 3;
            Counter counter = loaded.AddComponent<Counter>();
            counter.Value = 4;
            // The stream is rewound so the restore reads from the first record.
            stream.Position = 0;
            loaded.GetComponent<SavableGameObject>().RestoreState(new SavableObjectSerializer(stream, ESerializerState.Read), null, ESaveType.DungeonPersistent);
            Assert.Equal(2, other.Value);
            Assert.Equal(1, counter.Value);
        }

        /// <summary>
        /// Writes a save that points at TestLevel2. On the main menu, one Down moves to Load Game
        /// and Confirm picks it. The menu state is then gone and a dungeon loader state exists.
        /// </summary>
        [Fact]
        public void MainMenuLoadEntersTheDungeonLoaderForTheSavedLevel()
        {
            InScratchDirectory(() =>
            {
                SaveGameChunkPlayer player = new SaveGameChunkPlayer();
                player.CurrentLevelID = "TestLevel2";
                WriteSaveGame(player, DefaultParty(), new SaveGameChunkDungeonState());

                TestScene.Start("--state", "MainMenu");
                string log = TestScene.Run("wait 2", "press Down", "wait 1", "press Confirm", "wait 2");

                GameStateManager states = GameStateManager.GetInstance();
                Assert.Null(states.FindFirstGameStateOfType(EGameStateType.MainMenu));
                Assert.NotNull(states.FindFirstGameStateOfType(EGameStateType.DungeonLoader));
                // The loader asks for the saved level, which is a scene (not written here).
                Assert.Contains("Level 'TestLevel2'", log);
            });
        }

        [Fact]
        public void SaveGameReadsBackPlayerPartyAndDungeonChunksAndRefusesANewerVersion()
        {
            InScratchDirectory(() =>
            {
                EngineHost.Reset();
                SaveGameChunkPlayer player = new SaveGameChunkPlayer();
                player.CurrentLevelID = "CaveEntrance";
                // Only slot 1 is filled, so the load checks both a stored entry and an empty slot
                // 0.
                player.SetQuickbarData(1, new SaveGameChunkPlayer.QuickbarData(EPartyMemberID.MySecondPartyMember, EUtilityAbilityID.Melt));
                PartyManager party = DefaultParty();
                PartyMember alex = party.GetPartyMemberByID(EPartyMemberID.Alex);
                // Damage and XP are applied before saving, so the reloaded health and level show
                // that stats survived the file rather than being rebuilt from defaults.
                alex.Stats.ConsumeHealth(40);
                alex.Stats.AwardXP(150, null);
                SaveGameChunkDungeonState dungeon = new SaveGameChunkDungeonState();
                dungeon.CreateLevelState("CaveEntrance", ESaveType.DungeonPersistent);
                WriteSaveGame(player, party, dungeon);

                // LoadGame reads SaveGame.sav from the working directory, which here is the
                // scratch folder.
                SaveGame loaded = new GameObject("Managers").AddComponent<SaveGameManager>().LoadGame();
                Assert.Equal("CaveEntrance", loaded.PlayerState.CurrentLevelID);
                Assert.Null(loaded.PlayerState.GetQuickbarData(0));
                Assert.Equal(EPartyMemberID.MySecondPartyMember, loaded.PlayerState.GetQuickbarData(1).m_PartyMemberID);
                Assert.Equal(EUtilityAbilityID.Melt, loaded.PlayerState.GetQuickbarData(1).m_UtilityAbilityID);
                PartyManager loadedParty = new PartyManager();
                loadedParty.CreateFromSaveChunk(loaded.PartyState);
                Assert.Equal(2, loadedParty.GetPartyMemberCount());
                PartyMember loadedAlex = loadedParty.GetPartyMemberByID(EPartyMemberID.Alex);
                Assert.Equal(50, loadedAlex.Stats.GetCurrentHealth());
                Assert.Equal(2, loadedAlex.Stats.CurrentLevel);
                Assert.Equal(3, loadedAlex.UtilityAbilities.GetAbilityCount());
                Assert.NotNull(loaded.DungeonState.FindLevelState("CaveEntrance", ESaveType.DungeonPersistent));
                // A level state is found only under the save type it was created with.
                Assert.Null(loaded.DungeonState.FindLevelState("CaveEntrance", ESaveType.GlobalPersistent));

                // A file stamped with a version above this build's is refused.
                using (FileStream stream = new FileStream("SaveGame.sav", FileMode.Create, FileAccess.Write))
                {
                    SavableObjectSerializer serializer = new SavableObjectSerializer(stream, ESerializerState.Write);
                    string header = "SaveVersionId";
                    int version = 1;
                    serializer.Serialize(ref header);
                    serializer.Serialize(ref version);
                }
                SaveGameFile newer = new SaveGameFile();
                // The refusal is reported by a false return, not an exception, and Close is still
                // called afterwards.
                Assert.False(newer.OpenFileForLoading("SaveGame.sav"));
                newer.Close();
            });
        }
    }
}
