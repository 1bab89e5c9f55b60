using System;
using System.Linq;
using DalreDex.BattleSystem;
using DalreDex.BattleSystem.AI;
using DalreDex.BattleSystem.AI.Consideration;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.BattleAbility.Effect;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.OrderHandler;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core;
using DalreDex.Core.Factory;
using DalreDex.StaticData;
using DalreDex.Statistics;
using static Game.Tests.BattleTests;

namespace Game.Tests
{
    /// <summary>
    /// Abilities, their effects and status effects in the shipped TestEncounter (Alex: Fireball,
    /// RegeneratingDrop and PoisonVines, which costs more than Alex's 40 mana; the caster: Fireball,
    /// PoisonVines).
    /// </summary>
    public class BattleAbilityTests
    {
        private static BattleAbilityBase Ability(EBattleAbilityID a_ID)
        {
            return Singleton<BattleAbilityManager>.GetInstance().GetAbilityByID(a_ID);
        }

        private static int Count(string a_Screen, string a_Text)
        {
            return a_Screen.Split('\n').Count(l => l.Contains(a_Text));
        }

        [Fact]
        public void CastingFromTheAbilityMenuSpendsManaAndTheEffectsLandAfterTheCastTime()
        {
            StartBattle();
            string screen = TestScene.Run("press Down", "press Down", "press Confirm", "wait 30", "screen");
            Assert.Contains("\"Poison Vines\" color=(1.00,0.00,0.00,1.00)", screen);
            // The unaffordable PoisonVines cannot be chosen; Back returns to the action menu.
            TestScene.Run("press Down", "press Down", "press Confirm", "wait 10");
            Assert.Contains("\"Back\"", TestScene.Run("screen"));
            Assert.Contains("\"Cast Ability\"", TestScene.Run("press Down", "press Confirm", "wait 30", "screen"));

            // Fireball, aimed at the bat straight ahead (the camera centres the unit whose turn it is):
            // the projectile hits it for 25.
            TestScene.Run("press Down", "press Down", "press Confirm", "wait 30", "press Confirm", "mouse 640 602", "wait 10", "press Confirm", "wait 150");
            Assert.Equal(30.0f, Unit("Alex").Statistics.GetCurrentMana());
            // The caster's PoisonVines on the crab: its tiles hurt the crab over time.
            TestScene.Run("press Down", "press Down", "press Confirm", "wait 30", "press Down", "press Confirm", "mouse 512 552", "wait 10", "press Confirm");
            Assert.Equal(10.0f, Unit("PlayerCaster").Statistics.GetCurrentMana());
            screen = TestScene.Run("wait 180", "screen");
            // The seeded 50 % roll burns the bat: 25 from the fireball, then one burn tick of 3.
            Assert.Contains("\"32 / 60\"", screen);
            Assert.Contains("\"25\" color=(1.00,0.00,0.00,1.00)", screen);
            Assert.True(Unit("CaveCrab").Statistics.GetCurrentHealth() < 80.0f);
        }

        [Fact]
        public void ADownedUnitLeavesTheTurnOrderAndComesBackWhenCured()
        {
            StartBattle();
            BattleUnit bat = Unit("Bat");
            bat.Statistics.DealSpellDamage(Unit("Alex"), 1000.0f);
            Assert.True(bat.Statistics.HasStatusEffect(EStatusEffectType.Downed));
            Assert.Equal(-1, BattleManager.GetInstance().TurnManager.GetTurnQueuePosition(bat));
            Assert.Equal(0, Count(TestScene.Run("wait 1", "screen"), "tex=Bat "));

            bat.Statistics.CureStatusEffect(EStatusEffectType.Downed);
            Assert.NotEqual(-1, BattleManager.GetInstance().TurnManager.GetTurnQueuePosition(bat));
            Assert.Equal(2, Count(TestScene.Run("wait 1", "screen"), "tex=Bat "));
        }

        [Fact]
        public void EachEffectReachesOnlyItsFilteredTargetsWithinItsArea()
        {
            StartBattle();
            BattleUnit alex = Unit("Alex"), caster = Unit("PlayerCaster"), bat = Unit("Bat"), crab = Unit("CaveCrab");

            // Fireball: damage and burn only on an enemy on the target tile.
            AbilityEffectEffect.EffectEntry[] fireball = Ability(EBattleAbilityID.Fireball).CalculateRawEffects(alex, bat.GridPosition).GetPredictedEffects().ToArray();
            Assert.Equal(new[] { bat }, fireball[0].TargetList.Select(t => t.TargetUnit));
            Assert.Equal(new[] { bat }, fireball[1].TargetList.Select(t => t.TargetUnit));
            Assert.Empty(Ability(EBattleAbilityID.Fireball).CalculateRawEffects(alex, caster.GridPosition).GetPredictedEffects().First().TargetList);
            // Applied by position, each effect still hits each of its tiles once: the burn reaches the bat as the damage does.
            BattleAbilityBase byPosition = new BattleAbilityBase();
            byPosition.LoadFromStaticData(Ability(EBattleAbilityID.Fireball).StaticData);
            typeof(BattleAbilityBase).GetProperty("AbilityEffectApplyType").SetValue(byPosition, EBattleAbilityEffectApplyType.Position);
            Assert.All(byPosition.CalculateRawEffects(alex, bat.GridPosition).GetPredictedEffects(), e => Assert.Equal(new[] { bat }, e.TargetList.Select(t => t.TargetUnit)));

            // PoisonVines covers the crab's tile and its six neighbours, each tile once; the bat is one of them.
            TargetList vines = Ability(EBattleAbilityID.PoisonVines).CalculateRawEffects(caster, crab.GridPosition).GetPredictedEffects().Single().TargetList;
            Assert.Equal(7, vines.Select(t => t.TargetGridCoordinate).Distinct().Count());
            Assert.Equal(new[] { bat, crab }.OrderBy(u => u.name), vines.Where(t => t.TargetUnit != null).Select(t => t.TargetUnit).OrderBy(u => u.name));

            // RegeneratingDrop lands at once: it heals and cures poison on a friend, not on an enemy.
            caster.Statistics.DealSpellDamage(bat, 50.0f);
            float hurt = caster.Statistics.GetCurrentHealth();
            caster.Statistics.InflictStatusEffect(EStatusEffectType.Poison);
            bat.Statistics.InflictStatusEffect(EStatusEffectType.Poison);
            bat.Statistics.DealSpellDamage(alex, 40.0f);
            float batHurt = bat.Statistics.GetCurrentHealth();
            Ability(EBattleAbilityID.RegeneratingDrop).CreateInstance(alex, caster.transform.position);
            Ability(EBattleAbilityID.RegeneratingDrop).CreateInstance(alex, bat.transform.position);
            Assert.Equal(hurt + 30.0f, caster.Statistics.GetCurrentHealth());
            Assert.False(caster.Statistics.HasStatusEffect(EStatusEffectType.Poison));
            Assert.Equal(batHurt, bat.Statistics.GetCurrentHealth());
            Assert.True(bat.Statistics.HasStatusEffect(EStatusEffectType.Poison));

            // The caster's damage and heal labels, spawned on it in one frame, drift apart as they rise.
            string[] screen = TestScene.Run("wait 60", "screen").Split('\n');
            Func<string, string> rect = label => screen.Single(l => l.Contains(label)).Split(')')[0];
            Assert.NotEqual(rect("\"50\" color=(1.00,0.00,0.00"), rect("\"30\" color=(0.00,0.90,0.00"));
        }

        [Fact]
        public void BurnTicksFivePercentEverySecondAndWearsOffWithItsIcon()
        {
            StartBattle();
            BattleUnit bat = Unit("Bat");
            bat.Statistics.InflictStatusEffect(EStatusEffectType.Burn);
            Assert.Contains("tex=Burn ", TestScene.Run("wait 1", "screen"));

            bat.Statistics.UpdateSimulation(1.01f);
            Assert.Equal(57.0f, bat.Statistics.GetCurrentHealth());
            for (int i = 0; i < 4; ++i)
            {
                bat.Statistics.UpdateSimulation(1.01f);
            }
            Assert.Equal(45.0f, bat.Statistics.GetCurrentHealth());
            Assert.False(bat.Statistics.HasStatusEffect(EStatusEffectType.Burn));
            Assert.DoesNotContain("tex=Burn ", TestScene.Run("wait 1", "screen"));
        }

        /// <summary>
        /// Alex's RegeneratingDrop being cast on the hurt caster is predicted on the caster's tile,
        /// its entries adding up to the whole 30, so another drop of 30 there would fill nothing.
        /// </summary>
        [Fact]
        public void AHealBeingCastIsPredictedOnItsTargetTileAndCountsAgainstAnotherHealThere()
        {
            StartBattle();
            BattleUnit caster = Unit("PlayerCaster");
            BattleAbilityBase drop = Ability(EBattleAbilityID.RegeneratingDrop);
            caster.Statistics.DealSpellDamage(Unit("Bat"), 30.0f);
            Unit("Alex").OrderManager.SendOrder(new OrderCastAbility(drop, caster.transform.position), BattleUnitOrderManager.EOrderQueuePlacement.ReplaceQueue);
            TestScene.Run("wait 1");
            AIPredictedEffects predicted = new AIPredictedEffects(BattleManager.GetInstance().EntityManager);
            Assert.Equal(30.0f, predicted.FindTileEntry(caster.GridPosition).GetEffectEntries().Sum(e => e.RawEffects.Heal));

            TargetList units = new TargetList(new TargetEntry(caster.GridPosition, caster));
            DecisionContext context = new DecisionContext(caster, units.First(), drop, drop.CalculateRawUnitEffects(caster, caster.GridPosition, units), 4.0f, units, predicted);
            Assert.Equal(0.0f, ConsiderationFactory.CreateFromStaticData(EAIConsiderationID.HealStrengthFriendly).Evaluate(context).BasePriority);
        }

        /// <summary>A DestroyProjectile effect of the given group, written and read as static data.</summary>
        private static EffectBase DestroyProjectileEffect(EBattleAbilityElementalGroup a_Group)
        {
            BattleAbilityEffectData data = new BattleAbilityEffectData();
            data.Deserialize(TestScene.Written(EEffectType.DestroyProjectile, 2, "AreaOfEffect", typeof(int), false, 0,
                                               "ElementalGroup", typeof(EBattleAbilityElementalGroup), false, a_Group, false, false));
            EffectBase effect = AttributeTypeFactory<EffectFactory, EffectTypeAttribute, EEffectType, EffectBase>.Construct(EEffectType.DestroyProjectile);
            effect.InitializeFromStaticData(data);
            return effect;
        }

        [Fact]
        public void DestroyProjectileRemovesOnlyProjectilesOfItsElementalGroupOnItsTiles()
        {
            StartBattle();
            BattleUnit alex = Unit("Alex");
            Ability(EBattleAbilityID.Fireball).CreateInstance(alex, Unit("Bat").transform.position);
            TestScene.Run("wait 1");
            BattleAbilityInstanceProjectile projectile = BattleManager.GetInstance().EntityManager.GetEntities().OfType<BattleAbilityInstanceProjectile>().Single();
            TargetList projectileTile = new TargetList(new TargetEntry(alex.GridPosition, alex));

            DestroyProjectileEffect(EBattleAbilityElementalGroup.Water).ApplyEffects(alex, projectileTile);
            Assert.True(projectile.BattleEntityIsAlive);
            // RegeneratingDrop's own effect puts out fire, but only on the tiles it is given.
            EffectBase putOutFire = Ability(EBattleAbilityID.RegeneratingDrop).GetAbilityEffects().Last();
            putOutFire.ApplyEffects(alex, new TargetList(new TargetEntry(Unit("Bat").GridPosition, null)));
            Assert.True(projectile.BattleEntityIsAlive);
            putOutFire.ApplyEffects(alex, projectileTile);
            Assert.False(projectile.BattleEntityIsAlive);

            // A fireball thrown where no one stands flies its range of 5 tiles and ends without effects.
            TestScene.Run("wait 1");
            Ability(EBattleAbilityID.Fireball).CreateInstance(alex, alex.transform.position - alex.transform.forward);
            TestScene.Run("wait 1");
            projectile = BattleManager.GetInstance().EntityManager.GetEntities().OfType<BattleAbilityInstanceProjectile>().Single(p => p.BattleEntityIsAlive);
            while (projectile.BattleEntityIsAlive)
            {
                projectile.UpdateSimulation(0.1f);
                TestScene.Run("wait 1");
            }
            Assert.InRange(projectile.DistanceTraveledGridUnits, projectile.RangeGridUnits, projectile.RangeGridUnits + 0.6f);
            Assert.All(BattleManager.GetInstance().UnitManager.GetUnits(u => true), u => Assert.Equal(u.Statistics.GetMaxHealth(), u.Statistics.GetCurrentHealth()));
        }

        /// <summary>
        /// PlaytestEncounter2 from the start, the players only waiting: the enemy caster spends its
        /// 50 mana on PoisonVines over the players (5 a tick), the healer spends 10 on
        /// RegeneratingDrop for the bat the vines hurt beside them, and the caster, without mana,
        /// walks up instead.
        /// </summary>
        [Fact]
        public void AIUnitsCastByTheirScoresAndWalkUpWhenTheirManaIsGone()
        {
            TestScene.Start("--state", "BattleLoader", "--encounter", "PlaytestEncounter2");
            TestScene.Run("wait 240");
            Action<int> waitTurns = n => { for (int i = 0; i < n; ++i) { TestScene.Run(PickWait); TestScene.Run("wait 56"); } };
            waitTurns(5);
            Assert.Equal(EOrderHandlerType.CastAbility, Order("EnemyCaster"));
            Assert.Equal(0.0f, Unit("EnemyCaster").Statistics.GetCurrentMana());
            waitTurns(5);
            Assert.Equal(95.0f, Unit("Alex").Statistics.GetCurrentHealth());

            waitTurns(10);
            Assert.Equal(EOrderHandlerType.CastAbility, Order("EnemyHealer"));
            Assert.Equal(20.0f, Unit("EnemyHealer").Statistics.GetCurrentMana());
            Assert.Equal(50.0f, Unit("Bat").Statistics.GetCurrentHealth());
            Assert.Equal(EOrderHandlerType.DefendMove, Order("EnemyCaster"));
            waitTurns(1);
            Assert.Equal(60.0f, Unit("Bat").Statistics.GetCurrentHealth());
            Assert.Equal(EOrderHandlerType.Idle, Order("Alex"));
        }
    }
}
