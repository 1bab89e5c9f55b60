/*
 * Drives a battle to its end through TestScene's scripted input and checks what the battle-log
 * dialog shows and which game state follows. Each test starts a fresh scene, downs one whole side
 * with 1000 spell damage per unit, waits frames for the dialog, then presses Confirm to page
 * through it. The last Confirm leaves the battle, and the test then looks up game states through
 * States.
 */
using System.Linq;
using DalreDex.BattleSystem;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.Party;
using DalreDex.Saving;
using DalreDex.StaticData;
using UnityEngine;
using static Game.Tests.BattleTests;

namespace Game.Tests
{
    /// <summary>
    /// The end of a battle: the battle-log dialog, then the fade and the state that follows.
    /// </summary>
    public class BattleEndTests
    {
        private static GameStateManager States
        {
            get { return MonoSingleton<GameStateManager>.GetInstance(); }
        }

        [Fact]
        public void VictoryWithAPartyLogsXPAndLevelUpsThenLeavesTheBattle()
        {
            TestScene.Start("--state", "EmptyDebugState");
            TestScene.Run("wait 1");
            PartyManager party = new PartyManager();
            party.CreateFromSaveChunk(new SaveGameChunkParty());
            // Alex is 30 XP short of level 2; the two enemies give 50.
            party.GetPartyMemberByID(EPartyMemberID.Alex).Stats.SetCurrentXP(170);
            States.EnterGameState(new GameStateParametersBattleLoader(EEncounterID.TestEncounter, party, new BattleResult()));
            TestScene.Run("wait 240");

            // Each enemy is downed by damage credited to the other enemy, so the players deal
            // none; with both down, the battle ends in victory within the 120-frame wait.
            Unit("Bat").Statistics.DealSpellDamage(Unit("CaveCrab"), 1000.0f);
            Unit("CaveCrab").Statistics.DealSpellDamage(Unit("Bat"), 1000.0f);
            string screen = TestScene.Run("wait 120", "screen");
            Assert.Contains("Victory!", screen);
            // The first page shows only "Victory!"; the experience line appears only after the
            // first Confirm.
            Assert.DoesNotContain("experience", screen);

            screen = TestScene.Run("press Confirm", "wait 120", "screen");
            Assert.Contains("Victory!\\nThe party gains 50 experience.", screen);
            screen = TestScene.Run("press Confirm", "wait 120", "screen");
            Assert.Contains("Alex reached level 2!", screen);
            Assert.Equal(220u, party.GetPartyMemberByID(EPartyMemberID.Alex).Stats.CurrentXP);

            TestScene.Run("press Confirm", "wait 120");
            // The battle state is gone and the EmptyDebugState the test began in is still present.
            Assert.Null(States.FindFirstGameStateOfType(EGameStateType.Battle));
            Assert.NotNull(States.FindFirstGameStateOfType(EGameStateType.EmptyDebugState));
        }

        [Fact]
        public void LossLogsTheDefeatThenGoesToTheMainMenu()
        {
            StartBattle();
            // Both player units go down, which ends the battle in defeat.
            Unit("Alex").Statistics.DealSpellDamage(Unit("Bat"), 1000.0f);
            Unit("PlayerCaster").Statistics.DealSpellDamage(Unit("Bat"), 1000.0f);
            Assert.Contains("The party has been defeated.", TestScene.Run("wait 120", "screen"));

            string screen = TestScene.Run("press Confirm", "wait 120", "screen");
            Assert.Null(States.FindFirstGameStateOfType(EGameStateType.Battle));
            Assert.NotNull(States.FindFirstGameStateOfType(EGameStateType.MainMenu));
            Assert.Contains("\"New Game\"", screen);
        }

        [Fact]
        public void DebugKeysTStartPlaytestEncounter1AndYLeavesTheBattle()
        {
            // TestCaseDebugCommands is the test case whose debug keys T and Y this test checks.
            TestScene.Start("--state", "MainMenu", "--testcase", "TestCaseDebugCommands");
            TestScene.Run("wait 30", "press T", "wait 240");
            // PlaytestEncounter1 holds two cave crabs, so units are counted by name here because
            // Unit() would throw.
            Assert.Equal(2, BattleManager.GetInstance().UnitManager.GetUnits(u => u.name == "BattleUnit_CaveCrab").Count());
            Assert.NotNull(States.FindFirstGameStateOfType(EGameStateType.Battle));

            TestScene.Run("press Y", "wait 30");
            Assert.Null(States.FindFirstGameStateOfType(EGameStateType.Battle));
            Assert.NotNull(States.FindFirstGameStateOfType(EGameStateType.MainMenu));
        }
    }
}
