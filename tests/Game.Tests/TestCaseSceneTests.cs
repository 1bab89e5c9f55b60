/*
 * Runs the test-case scripts through TestScene and checks what they print: each test starts the
 * scene with a --testcase name, sometimes with --state EmptyDebugState, feeds script lines such as
 * wait N (frames), press Key, click x y and screen, and asserts on the returned text, which holds
 * log lines and screen dumps of labels, buttons and textures with their rectangles and colours.
 * Only the text written during a Run call is returned, so each assertion sees just that step.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DalreDex.GameState;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The test-case scene scripts, each added to the start scene by --testcase.</summary>
    public class TestCaseSceneTests
    {
        /// <summary>
        /// Escaped so the brackets, colons and parentheses in the parts match literally; counts
        /// non-overlapping occurrences.
        /// </summary>
        private static int Count(string a_Text, string a_Part)
        {
            return Regex.Matches(a_Text, Regex.Escape(a_Part)).Count;
        }

        [Fact]
        public void StatisticsKeysChangeBaseCurrentAndModifiers()
        {
            TestScene.Start("--state", "EmptyDebugState", "--testcase", "TestCaseStatistics");
            Assert.Contains("\"Modified Base Value: 100\"", TestScene.Run("wait 2", "screen"));
            string screen = TestScene.Run("press Q", "press E", "screen");
            // After Q and E the base and current values differ, 99 against 98.
            Assert.Contains("\"Modified Base Value: 99\"", screen);
            Assert.Contains("\"Current Value: 98\"", screen);
            screen = TestScene.Run("press R", "press W", "press S", "press D", "screen");
            Assert.Contains("\"Modified Base Value: 121\"", screen);
            Assert.Contains("\"Current Value: 121\"", screen);
            Assert.Contains("\"Modified Base Value: 110\"", TestScene.Run("press A", "screen"));
        }

        [Fact]
        public void StaticDataTestShowsTheTestRecord()
        {
            TestScene.Start("--state", "EmptyDebugState", "--testcase", "TestCaseStaticDataTest");
            string screen = TestScene.Run("wait 2", "screen");
            Assert.Contains("\"1.5\"", screen);
            Assert.Contains("tex=TestPortrait", screen);
            Assert.Contains("\"Health 100.0\"", screen);
            Assert.Contains("\"Attack 12.0\"", screen);
            // Values print with one decimal and a thousands separator.
            Assert.Contains("\"Defense 1,234.5\"", screen);
            Assert.DoesNotContain("[Error]", screen);
        }

        [Fact]
        public void StringHashSpeedLogsFiveTimingsPerHash()
        {
            TestScene.Start("--state", "EmptyDebugState", "--testcase", "TestCaseStringHashSpeed");
            string output = TestScene.Run("wait 1");
            Assert.Equal(5, Count(output, "[Log] CRC32: Ticks "));
            Assert.Equal(5, Count(output, "[Log] CRC64: Ticks "));
            Assert.Equal(5, Count(output, "[Log] DBJ2: Ticks "));
        }

        [Fact]
        public void IntersectionBodiesMeetAndResetRestartsThem()
        {
            TestScene.Start("--state", "EmptyDebugState", "--testcase", "TestCaseIntersection");
            // A runs along +z from (0,0,-10); B, as fast at the default 1 unit/s, from (5,0,-5)
            // meets it after 5 s (300 frames) at (0,0,-5).
            TestScene.Run("wait 300");
            // The test case's bodies are the objects named Cube (A) and Sphere (B); the tolerances
            // allow for the last frame's step.
            Vector3 a = GameObject.Find("Cube").transform.position;
            Assert.True(Vector3.Distance(a, GameObject.Find("Sphere").transform.position) < 0.1f);
            Assert.Equal(-5f, a.z, 1);
            // By the mapping noted below, pixel y 710 is GUI y 10, near the top-left corner; one
            // frame later both bodies are back at their start points, A at z -10 and B at x 5.
            TestScene.Run("click 20 710", "wait 1");
            Assert.True(GameObject.Find("Cube").transform.position.z < -9.9f);
            Assert.True(GameObject.Find("Sphere").transform.position.x > 4.9f);
        }

        [Theory]
        [InlineData("TestCaseClosureGarbage")]
        [InlineData("TestCaseSoftDataArray")]
        [InlineData("TestCaseBattleAI")]
        public void DebugStateTestCasesEnterTheEmptyDebugStateAndRun(string a_TestCase)
        {
            // No --state here: the test cases must enter the empty debug state themselves.
            TestScene.Start("--testcase", a_TestCase);
            string output = TestScene.Run("wait 3");
            Assert.NotNull(GameStateManager.GetInstance().FindFirstGameStateOfType(EGameStateType.EmptyDebugState));
            // "[E" catches any log tag beginning with E, such as [Error].
            Assert.DoesNotContain("[E", output);
        }

        [Fact]
        public void DialogTypesOutItsLinesAndConfirmAdvances()
        {
            TestScene.Start("--testcase", "TestCaseDialog");
            string screen = TestScene.Run("wait 30", "screen");
            Assert.Contains("\"Victory!\"", screen);
            // The dump escapes the line break as \n; after Confirm the second line is appended
            // below the first.
            Assert.Contains("\"Victory!\\nThe party gains 100 experience.\"", TestScene.Run("press Confirm", "wait 90", "screen"));
            // S queues one more line after the ten of Start.
            TestScene.Run("press S");
            for (int i = 0; i < 9; ++i)
            {
                TestScene.Run("press Confirm", "wait 60");
            }
            Assert.Contains("Hail\\nThe party has been defeated.\"", TestScene.Run("screen"));
        }

        [Fact]
        public void BattleCooldownShowsItsFourEntries()
        {
            TestScene.Start("--testcase", "TestCaseUserInterfaceBattleCooldown");
            string screen = TestScene.Run("wait 200", "screen");
            // Four 48x48 portraits at x 16, stacked 60 pixels apart from y 16.
            Assert.Equal(4, Regex.Matches(screen, @"\(\s+16,\s+(16|76|136|196),\s+48 x\s+48\) tex=TestPortrait").Count);
            // The colour prefix 1.00 leaves out the black outline copies, whose colour starts with
            // 0.00.
            Assert.Equal(4, Count(screen, "\"Invalid label\" color=(1.00"));
        }

        [Fact]
        public void MultiChoiceMenusLayOutChooseAnchorAndStack()
        {
            TestScene.Start("--testcase", "UserInterfaceMultiChoiceTest");
            string screen = TestScene.Run("wait 3", "screen");
            // Three buttons stacked 24 pixels apart from the top-left, the first 400 wide and the
            // second 200.
            Assert.Matches(@"Button\s+\(\s+0,\s+0,\s+400 x\s+24\)[^\n]*\n(.*\n)*Button\s+\(\s+0,\s+24,\s+200 x\s+24\)(.*\n)*Button\s+\(\s+0,\s+48,", screen);
            // Down moves from the first choice to the second before Confirm.
            Assert.Contains("[Log] Choice 2 was selected", TestScene.Run("press Down", "press Confirm", "wait 1"));
            // Pixel y 660 is GUI y 60: the third row.
            Assert.Contains("[Log] Choice 3 was selected", TestScene.Run("click 50 660", "wait 1"));
            screen = TestScene.Run("press W", "press S", "wait 2", "screen");
            Assert.Contains("Button  (   440,    72,   200 x    24)", screen);
            Assert.Contains("\"Attack\"", screen);
            // Seven buttons after A; two presses of D leave none on screen.
            Assert.Equal(7, Count(TestScene.Run("press A", "wait 2", "screen"), "Button "));
            Assert.DoesNotContain("Button ", TestScene.Run("press D", "press D", "wait 2", "screen"));
        }

        [Fact]
        public void WidgetTestShowsTestWidgetWithItsSubstitution()
        {
            TestScene.Start("--testcase", "UserInterfaceWidgetTest");
            Assert.Contains("(     0,     0,   200 x    30) \"Move\"", TestScene.Run("wait 2", "screen"));
        }

        [Fact]
        public void DetectLeaksShowsObjectCounts()
        {
            TestScene.Start("--state", "EmptyDebugState", "--testcase", "DetectLeaks");
            string screen = TestScene.Run("wait 2", "screen");
            Assert.Contains("\"DetectLeaks: 1\"", screen);
            // The GameObject count varies with the scene, so only a number is required.
            Assert.Matches("\"UnityEngine.GameObject: \\d+\"", screen);
        }

        [Fact]
        public void F12SwitchesToDebugLabelsForTextBuiltAfterIt()
        {
            TestScene.Start("--testcase", "UserInterfaceMultiChoiceTest");
            // F12 affects only text built after it, so W rebuilds the menu; the attack entry then
            // shows its key BattleSystem_AttackMove instead of Attack.
            string screen = TestScene.Run("wait 2", "press F12", "press W", "wait 2", "screen");
            Assert.Contains("\"BattleSystem_AttackMove\"", screen);
            Assert.Contains("\"Back\"", screen);
            // A second F12 and rebuild restore the display text.
            Assert.Contains("\"Attack\"", TestScene.Run("press F12", "press W", "wait 2", "screen"));
        }
    }
}
