/*
 * Starts the game through TestScene in a named state and checks what it shows and loads. It covers
 * the main menu's text, navigation and quit, and the count of records each static data type loads
 * against the compiled files shipped beside the test assembly. It also reads attribute tables from
 * bytes written by TestScene.Written.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DalreDex.BattleSystem.WinLossCondition;
using DalreDex.Localization;
using DalreDex.StaticData;
using UnityEngine;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainMenuShowsItsOptionsAndQuitEndsTheRun()
        {
            TestScene.Start("--state", "MainMenu");

            string screen = TestScene.Run("wait 2", "screen");
            Assert.Contains("\"New Game\"", screen);
            Assert.Contains("\"Load Game\"", screen);
            Assert.Contains("\"Quit Game\"", screen);

            // The D-pad pushed up moves the highlight up, as the stick does: from Load Game back to New Game.
            Assert.Contains("Texture (   480,   300,", TestScene.Run("press Down", "hold JoyDpadYAxis 2", "wait 1", "screen"));

            // The menu starts this step on New Game, so two Downs reach Quit Game, and confirming
            // it sets QuitRequested.
            TestScene.Run("press Down", "press Down", "press Confirm", "wait 1");
            Assert.True(EngineHost.QuitRequested);
        }

        /// <summary>
        /// Each type with exactly one StaticDataPathAttribute is loaded through GetAllData, made
        /// generic by reflection because the types are found at run time. Its record count must
        /// equal the .bytes files under its folder in Resources/CompiledStaticData, or zero if the
        /// folder is missing. The total &gt; 0 check stops the test passing with nothing found.
        /// </summary>
        [Fact]
        public void EveryShippedRecordLoadsThroughStaticDataManager()
        {
            TestScene.Start("--state", "EmptyDebugState");
            MethodInfo getAll = typeof(StaticDataManager).GetMethod(nameof(StaticDataManager.GetAllData));
            string compiled = Path.Combine(AppContext.BaseDirectory, "Resources", "CompiledStaticData");
            int total = 0;
            foreach (Type type in typeof(StaticDataManager).Assembly.GetTypes().Where(t => t.GetCustomAttributes(typeof(StaticDataPathAttribute), false).Length == 1))
            {
                string folder = Path.Combine(compiled, ((StaticDataPathAttribute)type.GetCustomAttributes(typeof(StaticDataPathAttribute), false)[0]).RootPath);
                int shipped = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.bytes", SearchOption.AllDirectories).Length : 0;
                Array records = (Array)getAll.MakeGenericMethod(type).Invoke(null, null);
                Assert.Equal(shipped, records.Length);
                total += shipped;
            }
            Assert.True(total > 0);
            Assert.DoesNotContain("[Error]", TestScene.Output.ToString());
        }

        [Fact]
        public void AttributeTablesReadArraysOfValueTypesAndStrings()
        {
            BattleWinLossConditionData.ConditionAttributes condition = new BattleWinLossConditionData.ConditionAttributes();
            // The true flag with 2 followed by 3 and 5 reads back as the int array {3, 5}. Below,
            // false with one Quaternion reads back a single value.
            condition.Deserialize(TestScene.Written(1, "FactionRelation", typeof(int), true, 2, 3, 5));
            Assert.Equal(new[] { 3, 5 }, condition.GetValue<int[]>(EWinLossConditionAttribute.FactionRelation));
            BattleWinLossConditionData.ConditionAttributes rotation = new BattleWinLossConditionData.ConditionAttributes();
            rotation.Deserialize(TestScene.Written(1, "FactionRelation", typeof(Quaternion), false, new Quaternion(0, 0.6f, 0, 0.8f)));
            Assert.Equal(new Quaternion(0, 0.6f, 0, 0.8f), rotation.GetValue<Quaternion>(EWinLossConditionAttribute.FactionRelation));

            LocalizationData labels = new LocalizationData();
            labels.Deserialize(TestScene.Written(1, "Label_Invalid", typeof(string), true, 1, "text"));
            Assert.Equal(new[] { "text" }, labels.GetValue<string[]>(ELabelID.Label_Invalid));
        }
    }
}
