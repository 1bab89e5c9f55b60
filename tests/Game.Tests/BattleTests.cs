/*
 * Shared helpers and tests for the TestEncounter battle. StartBattle loads the encounter and waits
 * 240 frames until it is Alex's turn; Unit finds a unit by "BattleUnit_" plus its type; Order
 * reports the kind of that unit's current order. Tests send input commands through TestScene.Run
 * and read the "screen" dump of labels as text, checking it alongside the battle state. Other test
 * classes reuse these helpers through using static.
 */
using System.Linq;
using DalreDex.BattleSystem;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.OrderHandler;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The battle of the shipped TestEncounter, loaded from the start as `--state BattleLoader`
    /// and played through the input script: at frame 240 it is Alex's turn (player controlled),
    /// then the caster's; the bat and the cave crab are AI units.
    /// </summary>
    public class BattleTests
    {
        /// <summary>
        /// From the top of the action menu (Attack, Defend, Cast Ability, Wait), three Downs reach
        /// Wait and Confirm picks it, which ends the current player's turn.
        /// </summary>
        internal static readonly string[] PickWait = { "press Down", "press Down", "press Down", "press Confirm" };

        internal static void StartBattle()
        {
            TestScene.Start("--state", "BattleLoader", "--encounter", "TestEncounter");
            TestScene.Run("wait 240");
        }

        internal static BattleUnit Unit(string a_Type)
        {
            // Single throws when no unit or more than one unit matches, so this suits only
            // encounters with one unit of each type.
            return BattleManager.GetInstance().UnitManager.GetUnits(u => u.name == "BattleUnit_" + a_Type).Single();
        }

        internal static EOrderHandlerType? Order(string a_Type)
        {
            OrderHandlerBase order = Unit(a_Type).OrderManager.GetCurrentOrder();
            // Returns null when the unit has no current order, so Assert.Equal against an order
            // type fails the test instead of throwing.
            return order == null ? (EOrderHandlerType?)null : order.OrderHandlerType;
        }

        [Fact]
        public void TheEncounterLoadsAndAPlayerUnitsTurnShowsTheActionMenu()
        {
            StartBattle();

            string screen = TestScene.Run("screen");
            foreach (string text in new[] { "Alex", "Caster", "Bat", "Cave Crab", "100 / 100", "40 / 40", "60 / 60", "10 / 10",
                                            "00:03.01", "Normal (x1.00)", "Attack", "Defend", "Cast Ability", "Wait", "Move and attack an enemy." })
            {
                // Labels appear quoted in the dump, so matching with the quotes keeps "60 / 60"
                // from matching inside a longer label.
                Assert.Contains("\"" + text + "\"", screen);
            }
            // The portrait in the turn-order bar and the one on the stat panel over the unit.
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("tex=Bat ")));
            // A turn delay at or below zero marks the unit whose turn it is.
            Assert.True(Unit("Alex").Statistics.CurrentTurnDelay <= 0.0f);
        }

        [Fact]
        public void AnAttackMoveWalksIntoTheEnemyAndHitsItHalfWayThroughAttack01()
        {
            StartBattle();
            // Confirm opens Attack, holding Up walks the cursor to the bat, and the two Confirms
            // pick the target and issue the order.
            TestScene.Run("press Confirm", "wait 5", "hold Up 90", "wait 60", "press Confirm", "wait 5", "press Confirm", "wait 100");
            Assert.Equal(EOrderHandlerType.AttackMove, Order("Alex"));
            // The order runs only once the turn is ended with Wait.
            TestScene.Run(PickWait);

            string screen = TestScene.Run("wait 100", "screen");
            Assert.Equal(new AxialCoordinate(1, 0), Unit("Alex").GridPosition);
            // The bat's 60 health drops by the 28 shown in the damage label, leaving 32.
            Assert.Equal(32.0f, Unit("Bat").Statistics.GetCurrentHealth());
            Assert.Contains("\"32 / 60\"", screen);
            Assert.Contains("\"28\"", screen);
            // Alex cannot start a turn while the attack is still playing; after the animation
            // finishes, it can.
            Assert.False(Unit("Alex").CanStartTurn);

            string log = TestScene.Run("wait 300");
            log += TestScene.Run(PickWait);
            log += TestScene.Run("wait 120");
            Assert.Contains("AttackAnimation finished", log);
            Assert.True(Unit("Alex").CanStartTurn);
        }

        [Fact]
        public void ADefendMoveWalksTheConfirmedWaypoints()
        {
            StartBattle();
            // Down and Confirm open Defend; Up then Left each set a waypoint that Confirm accepts,
            // and the final Confirm issues the move.
            TestScene.Run("press Down", "press Confirm", "wait 5", "hold Up 20", "wait 40", "press Confirm", "wait 5",
                          "hold Left 20", "wait 40", "press Confirm", "wait 5", "press Confirm", "wait 60");
            Assert.Equal(EOrderHandlerType.DefendMove, Order("Alex"));

            TestScene.Run(PickWait);
            TestScene.Run("wait 120");

            Assert.Equal(new AxialCoordinate(0, -1), Unit("Alex").GridPosition);
        }

        [Fact]
        public void CancelStepsBackOutOfTheToolAndWaitEndsTheTurn()
        {
            StartBattle();
            BattleSelectionCursor cursor = BattleManager.GetInstance().SelectionManager;
            TestScene.Run("press Down", "press Confirm", "wait 5", "hold Up 20", "wait 40");
            Assert.Equal(new AxialCoordinate(-1, 0), cursor.SelectedGridCoordinate);

            // The first Cancel only steps the cursor back within the tool, so the action menu is
            // still hidden; the second Cancel leaves the tool.
            string screen = TestScene.Run("press Cancel", "wait 5", "screen");
            Assert.Equal(new AxialCoordinate(-2, 0), cursor.SelectedGridCoordinate);
            Assert.DoesNotContain("\"Cast Ability\"", screen);
            screen = TestScene.Run("press Cancel", "wait 5", "screen");
            Assert.Contains("\"Cast Ability\"", screen);

            TestScene.Run(PickWait);
            TestScene.Run("wait 2");
            Assert.Equal(EOrderHandlerType.Idle, Order("Alex"));
            // Waiting sets a turn delay of 1.5, compared to two decimal places.
            Assert.Equal(1.5f, Unit("Alex").Statistics.CurrentTurnDelay, 2);
        }

        [Fact]
        public void AIUnitsTakeTheirTurnsByThemselvesAndMoveOrAttack()
        {
            StartBattle();
            // Each PickWait ends a player turn, and the waits between them give the AI units time
            // to act.
            TestScene.Run(PickWait);
            TestScene.Run("wait 60");
            TestScene.Run(PickWait);
            TestScene.Run("wait 200");
            TestScene.Run(PickWait);
            TestScene.Run("wait 100");
            TestScene.Run(PickWait);
            TestScene.Run("wait 100");

            Assert.Equal(EOrderHandlerType.AttackMove, Order("Bat"));
            Assert.Equal(EOrderHandlerType.DefendMove, Order("CaveCrab"));
            Assert.Equal(new AxialCoordinate(-1, -1), Unit("CaveCrab").GridPosition);
            // The caster has lost 37 of its 100 health to the enemies' attacks.
            Assert.Equal(63.0f, Unit("PlayerCaster").Statistics.GetCurrentHealth());
        }

        [Fact]
        public void TheGameSpeedButtonsChangeTheLabelAndAltDirectionsPanTheCamera()
        {
            StartBattle();
            // One increase from Normal gives x2; two decreases from there give x0.5.
            Assert.Contains("\"Fast (x2.00)\"", TestScene.Run("press BattleGameSpeedIncrease", "wait 1", "screen"));
            Assert.Contains("\"Slow (x0.50)\"", TestScene.Run("press BattleGameSpeedDecrease", "press BattleGameSpeedDecrease", "wait 1", "screen"));

            Vector3 before = Camera.main.transform.position;
            TestScene.Run("hold Alt-Right 30", "hold Alt-Up 30");
            Vector3 after = Camera.main.transform.position;
            // Thirty frames each of Alt-Right and Alt-Up must move the camera by more than one
            // unit along both x and z.
            Assert.True(after.x > before.x + 1.0f && after.z > before.z + 1.0f);
        }

        [Fact]
        public void ThePointerOverATileMovesTheSelectionCursorThere()
        {
            StartBattle();
            BattleSelectionCursor cursor = BattleManager.GetInstance().SelectionManager;
            TestScene.Run("press Confirm", "wait 5");

            // The tile's world position is projected to screen pixels so that the pointer can be
            // placed over it.
            Vector3 tile = Camera.main.WorldToScreenPoint(BattleManager.GetInstance().Grid.GetWorldPositionForGridPosition(new AxialCoordinate(0, -1)));
            // Invariant culture keeps the decimal separator of the machine's locale out of the
            // command, and F0 rounds to whole pixels.
            TestScene.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0:F0} {1:F0}", tile.x, tile.y), "wait 2");

            Assert.Equal(new AxialCoordinate(0, -1), cursor.SelectedGridCoordinate);
        }

        [Fact]
        public void AConfirmOnATileOutsideTheReachableSetIsRefusedAndThePathToolStaysOpen()
        {
            StartBattle();
            BattleSelectionCursor cursor = BattleManager.GetInstance().SelectionManager;
            TestScene.Run("press Confirm", "wait 5");

            // Five tiles away with four movement points: the cursor's limit keeps the stick from
            // getting there, so it is put there directly.
            cursor.SetSelectedCoordinates(new AxialCoordinate(3, -1));
            // The first Confirm on the unreachable tile is refused; the turn handler stays and the
            // delay stays at or below zero, so the turn has not ended.
            TestScene.Run("press Confirm", "wait 5", "press Confirm", "wait 5");
            Assert.True(BattleManager.GetInstance().TurnManager.HasTurnHandler());
            Assert.True(Unit("Alex").Statistics.CurrentTurnDelay <= 0.0f);

            cursor.SetSelectedCoordinates(new AxialCoordinate(-1, 0));
            TestScene.Run("press Confirm", "wait 5", "press Confirm", "wait 5");
            // The reachable tile is accepted, and the Attack tool opened by the first Confirm
            // issues an AttackMove.
            Assert.Equal(EOrderHandlerType.AttackMove, Order("Alex"));
        }
    }
}
