/*
 * Runs the battle rules on a fresh TestEncounter battle that StartBattle sets up at Alex's first
 * turn, the state every test reads from the BattleManager singleton. Units are looked up by name
 * through Unit, and game time and input advance only through TestScene.Run scripts such as
 * "press", "wait N" frames and "screen" dumps, or the PickWait sequence. Some tests call engine
 * classes directly (path calculator, damage calculator, target filters, win and loss conditions),
 * while others send orders or press keys and then wait enough frames for them to play out before
 * checking positions, health or the log.
 */
using System.Linq;
using DalreDex.BattleSystem;
using DalreDex.BattleSystem.Faction;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Messages;
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.OrderHandler;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.BattleSystem.WinLossCondition;
using DalreDex.Core.Signal;
using DalreDex.StaticData;
using DalreDex.Statistics;
using static Game.Tests.BattleTests;

namespace Game.Tests
{
    /// <summary>
    /// The rules the battle jobs rest on, on the battle of the shipped TestEncounter at Alex's
    /// first turn: Alex (-2,0) and the caster (-2,1) against the bat (2,0) and the crab (2,-1).
    /// </summary>
    public class BattleRulesTests
    {
        [Fact]
        public void TheTurnQueueIsOrderedByTurnDelayAndTheLowestDelayActsNext()
        {
            StartBattle();
            var turns = BattleManager.GetInstance().TurnManager;
            // The queue position is the index in the turn order, so Alex, whose turn it is, sits
            // at 0 and the others follow in order.
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { "Alex", "PlayerCaster", "Bat", "CaveCrab" }.Select(u => turns.GetTurnQueuePosition(Unit(u))));

            // Waiting costs half the recharge time: Alex (1.5 s) goes behind the bat (1 s).
            TestScene.Run(PickWait);
            TestScene.Run("wait 60");
            Assert.True(turns.GetTurnQueuePosition(Unit("Alex")) > turns.GetTurnQueuePosition(Unit("Bat")));
            // With Alex behind the bat, the caster now leads the queue, so the screen shows its
            // action menu with "Cast Ability".
            Assert.Equal(0, turns.GetTurnQueuePosition(Unit("PlayerCaster")));
            Assert.Contains("\"Cast Ability\"", TestScene.Run("screen"));
        }

        [Fact]
        public void ReachableTilesAndPathCostsFollowTheMovementPoints()
        {
            StartBattle();
            TilePathCalculator paths = BattleManager.GetInstance().PathCalculator;
            AxialCoordinate alex = Unit("Alex").GridPosition;

            // A budget of 0 reaches only the start tile; a budget of 1 adds the six hex
            // neighbours, giving 7.
            Assert.Equal(1, paths.GetPossibleDestinationCoordinates(alex, 0).GetCoordinateCount());
            Assert.Equal(7, paths.GetPossibleDestinationCoordinates(alex, 1).GetCoordinateCount());
            CoordinateList four = paths.GetPossibleDestinationCoordinates(alex, 4);
            // (2,0) is four steps along q from (-2,0) and counts as reachable even with the bat
            // standing on it; (3,-1) lies at axial distance max(5, 1, 4) = 5, one past the budget.
            Assert.True(four.ContainsCoordinate(new AxialCoordinate(2, 0)));
            Assert.False(four.ContainsCoordinate(new AxialCoordinate(3, -1)));

            // Each tile costs 1 here, so the straight four-step path costs 4.
            Assert.Equal(4.0f, paths.GetPath(new TilePathChainWaypoints(alex, new AxialCoordinate(2, 0))).TotalPathingCost);
            TilePathChainWaypoints twoLegs = new TilePathChainWaypoints(alex, new AxialCoordinate(-1, 0));
            twoLegs.AddWaypoint(new AxialCoordinate(-1, 2));
            // First leg (-2,0) to (-1,0) costs 1, second leg (-1,0) to (-1,2) costs 2, total 3.
            Assert.Equal(3.0f, paths.GetPath(twoLegs).TotalPathingCost);
            // A cutoff of 2 cuts the second leg after its first tile.
            TilePathChain cut = paths.GetPath(twoLegs, 2.0f);
            // 1 for the first leg plus 1 for the single tile of the second leg reaches the cutoff
            // of 2 exactly.
            Assert.Equal(new AxialCoordinate(-1, 1), cut.GetNode(cut.GetEnd()).GridCoordinates);
            Assert.Equal(2.0f, cut.TotalPathingCost);
        }

        [Fact]
        public void MeleeDamageIsAttackLessDefenseAndSpellDamageIgnoresDefense()
        {
            StartBattle();
            Assert.Equal(28.0f, BattleDamageCalculator.CalculateMeleeDamage(Unit("Alex"), Unit("Bat")));
            Assert.Equal(15.0f, BattleDamageCalculator.CalculateMeleeDamage(Unit("Bat"), Unit("Alex")));
            // The 25 passes through unchanged, though the crab has its own defence.
            Assert.Equal(25.0f, BattleDamageCalculator.CalculateSpellDamage(Unit("Alex"), Unit("CaveCrab"), 25.0f));

            // Alex and the bat at 20 strike each other at once: Alex's hit lands first and downs
            // the bat, whose own hit then deals nothing.
            Unit("Bat").Statistics.DealSpellDamage(Unit("Alex"), 40.0f);
            // The calls are queued in this order, which decides that Alex's hit resolves before
            // the bat's.
            Unit("Alex").MeleeAttack(Unit("Bat"));
            Unit("Bat").MeleeAttack(Unit("Alex"));
            // Alex and the caster wait, so game time runs and both attacks play out.
            TestScene.Run(PickWait);
            TestScene.Run("wait 60");
            TestScene.Run(PickWait);
            TestScene.Run("wait 60");
            // Alex's 28 melee damage exceeds the bat's remaining 20, so the bat is downed before
            // it strikes, and Alex keeps his full 100.
            Assert.True(Unit("Bat").Statistics.HasStatusEffect(EStatusEffectType.Downed));
            Assert.Equal(100.0f, Unit("Alex").Statistics.GetCurrentHealth());
        }

        [Fact]
        public void TargetFiltersPickByFactionRelationLifeAndInversion()
        {
            StartBattle();
            TargetFilterContext fromAlex = new TargetFilterContext(Unit("Alex"));
            TargetEntry bat = new TargetEntry(Unit("Bat").GridPosition, Unit("Bat"));
            TargetEntry caster = new TargetEntry(Unit("PlayerCaster").GridPosition, Unit("PlayerCaster"));
            TargetEntry emptyTile = new TargetEntry(new AxialCoordinate(0, 0), null);

            // The second argument inverts the result; an empty tile has no unit, so the plain
            // filter rejects it and the inverted one accepts it.
            TargetFilterFactionRelation enemies = new TargetFilterFactionRelation(EFactionRelation.Enemy, false);
            Assert.True(enemies.Evaluate(fromAlex, bat));
            Assert.False(enemies.Evaluate(fromAlex, caster));
            Assert.False(enemies.Evaluate(fromAlex, emptyTile));
            TargetFilterFactionRelation notEnemies = new TargetFilterFactionRelation(EFactionRelation.Enemy, true);
            Assert.False(notEnemies.Evaluate(fromAlex, bat));
            Assert.True(notEnemies.Evaluate(fromAlex, emptyTile));

            // The attack-move's own filters: living enemies only.
            TargetFilterCollection attackTargets = new TargetFilterCollection();
            // The filters come from the AttackMove AI action's static data, not from code.
            attackTargets.Initialize(StaticDataManager.GetData<AIActionData>("AttackMove").TargetFilters);
            Assert.True(attackTargets.Evaluate(fromAlex, bat));
            Unit("Bat").Statistics.DealSpellDamage(Unit("Alex"), 100.0f);
            // 100 spell damage downs the bat, so the filter's living check now rejects it although
            // it is still an enemy.
            Assert.False(attackTargets.Evaluate(fromAlex, bat));
        }

        [Fact]
        public void WinWhenNoEnemyOfThePlayerLivesAndLossWhenNoFriendDoes()
        {
            StartBattle();
            EncounterData encounter = StaticDataManager.GetData<EncounterData>("TestEncounter");
            // Both conditions are built from the encounter's static data and read the live units
            // each time Evaluate is called.
            WinLossConditionBase win = WinLossConditionFactory.CreateFromStaticData(encounter.WinCondition);
            WinLossConditionBase loss = WinLossConditionFactory.CreateFromStaticData(encounter.LossCondition);
            Assert.False(win.Evaluate());
            Assert.False(loss.Evaluate());

            Unit("Bat").Statistics.DealSpellDamage(Unit("Alex"), 100.0f);
            // The crab still lives, so one enemy is enough to keep the win false.
            Assert.False(win.Evaluate());
            Unit("CaveCrab").Statistics.DealSpellDamage(Unit("Alex"), 100.0f);
            Assert.True(win.Evaluate());
            Assert.False(loss.Evaluate());

            // The first argument is only the damage source, so Alex can be the source of his own
            // downing.
            Unit("Alex").Statistics.DealSpellDamage(Unit("Alex"), 100.0f);
            Unit("PlayerCaster").Statistics.DealSpellDamage(Unit("Alex"), 100.0f);
            Assert.True(loss.Evaluate());
        }

        [Fact]
        public void DefendMovesThatMeetStopThereAndCompleteOnce()
        {
            StartBattle();
            // The crab walks along r = -1 towards Alex's side while Alex defend-moves through
            // (0,-1) to (0,-2): the crab runs into Alex on (0,-1), and both stop where they are.
            var finished = new System.Collections.Generic.List<string>();
            // The links are passed by ref to Link, and the array given to GC.KeepAlive below keeps
            // them reachable until the messages have been counted.
            SignalLink alexLink = new SignalLink(), crabLink = new SignalLink();
            Unit("Alex").UnitMessageSignaller.Link<BattleOrderFinishedMessage>(ref alexLink, m => finished.Add(m.Unit.name));
            Unit("CaveCrab").UnitMessageSignaller.Link<BattleOrderFinishedMessage>(ref crabLink, m => finished.Add(m.Unit.name));
            Unit("CaveCrab").OrderManager.SendOrder(new OrderDefendMove(new TilePathChainWaypoints(Unit("CaveCrab").GridPosition, new AxialCoordinate(-1, -1))),
                                                    BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue);
            BattleSelectionCursor cursor = BattleManager.GetInstance().SelectionManager;
            // Down and Confirm open the move command; the cursor is then set directly to the
            // waypoint and the destination instead of being steered by key presses.
            TestScene.Run("press Down", "press Confirm", "wait 5");
            cursor.SetSelectedCoordinates(new AxialCoordinate(0, -1));
            TestScene.Run("press Confirm", "wait 5");
            cursor.SetSelectedCoordinates(new AxialCoordinate(0, -2));
            TestScene.Run("press Confirm", "wait 5", "press Confirm", "wait 60");
            TestScene.Run(PickWait);
            TestScene.Run("wait 80");

            Assert.Equal(new AxialCoordinate(0, -1), Unit("Alex").GridPosition);
            // The crab stops on (1,-1), the tile before Alex on its r = -1 line.
            Assert.Equal(new AxialCoordinate(1, -1), Unit("CaveCrab").GridPosition);
            // Each unit reports its finished order once, and the crab's message arrives first.
            Assert.Equal(new[] { "BattleUnit_CaveCrab", "BattleUnit_Alex" }, finished);
            System.GC.KeepAlive(new[] { alexLink, crabLink });
            // Their next orders take over from the finished defend-moves without complaint.
            Unit("Alex").OrderManager.SendOrder(new OrderIdle(0.5f), BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue);
            Unit("CaveCrab").OrderManager.SendOrder(new OrderIdle(0.5f), BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue);
            // TestScene.Output gathers the log of the whole run, so any error while the idle
            // orders replace the finished ones would show up here.
            Assert.DoesNotContain("[Error]", TestScene.Output.ToString());
        }
    }
}
