// Builds in code what the game's start scene holds: the manager objects, the main camera and the
// GameStateInitializer with its serialized fields set as the scene sets them, plus the test-case
// scene scripts named on the command line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DalreDex;
using DalreDex.CameraSystem;
using DalreDex.Core.CCoroutine;
using DalreDex.GameState;
using DalreDex.InputSystem;
using DalreDex.Localization;
using DalreDex.Saving;
using DalreDex.StaticData;
using DalreDex.UserInterface;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Holds the parsed command line. A repeated --testcase adds one more test case, while any
    /// other repeated option keeps its last value.
    /// </summary>
    public class StartOptions
    {
        public EGameStateType? State;
        public string Encounter;
        public string Level;
        public List<string> TestCases = new List<string>();
        public string ScriptPath;

        public static StartOptions Parse(string[] a_Args)
        {
            StartOptions options = new StartOptions();
            for (int i = 0; i < a_Args.Length; ++i)
            {
                // Each option takes a value, and that value is read before the option is matched.
                // So an option that ends the list, even an unknown one, fails with "Missing value"
                // rather than "Unknown option".
                string value = i + 1 < a_Args.Length ? a_Args[i + 1] : throw new ArgumentException("Missing value after " + a_Args[i]);
                switch (a_Args[i])
                {
                    // Enum.Parse matches the name case-sensitively and throws on a name
                    // EGameStateType does not define.
                    case "--state": options.State = (EGameStateType)Enum.Parse(typeof(EGameStateType), value); break;
                    case "--encounter": options.Encounter = value; break;
                    case "--level": options.Level = value; break;
                    case "--testcase": options.TestCases.Add(value); break;
                    case "--script": options.ScriptPath = value; break;
                    default: throw new ArgumentException("Unknown option " + a_Args[i]);
                }
                // Skips the value just consumed. For example, with args "--level L1 --testcase X",
                // i goes from 0 to 2, so the loop reads each option once.
                ++i;
            }
            // With neither --state nor --testcase the game starts at the main menu. With only test
            // cases, State stays null and Build adds no GameStateInitializer.
            if (options.State == null && options.TestCases.Count == 0)
            {
                options.State = EGameStateType.MainMenu;
            }
            return options;
        }
    }

    public static class StartScene
    {
        public static void Build(StartOptions a_Options)
        {
            GameObject camera = new GameObject("Main Camera");
            // The MainCamera tag lets tag-based lookups of the main camera find this object.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            // Every manager is a component of one shared GameObject, added in this order.
            GameObject managers = new GameObject("Managers");
            managers.AddComponent<GameStateManager>();
            managers.AddComponent<CCoroutineManager>();
            managers.AddComponent<InputManager>();
            managers.AddComponent<UserInterfaceManager>();
            managers.AddComponent<LocalizationTextManager>();
            managers.AddComponent<SaveGameManager>();
            managers.AddComponent<LayerManager>();
            managers.AddComponent<CameraManager>();

            if (a_Options.State != null)
            {
                GameStateInitializer initializer = new GameObject("GameStateInitializer").AddComponent<GameStateInitializer>();
                // The initializer's serialized fields are private, so they are set by reflection
                // after AddComponent, under the names the scene uses.
                SetField(initializer, "m_InitialGameState", a_Options.State.Value);
                if (a_Options.Level != null)
                {
                    SetField(initializer, "m_DungeonLevelToLoad", a_Options.Level);
                }
                if (a_Options.Encounter != null)
                {
                    // The encounter name is parsed into EEncounterID and throws if unknown. The
                    // level is passed on as the raw string.
                    SetField(initializer, "m_EncounterToLoad", Enum.Parse(typeof(EEncounterID), a_Options.Encounter));
                }
            }

            foreach (string testCase in a_Options.TestCases)
            {
                // Single throws unless exactly one MonoBehaviour class in the game's assembly has
                // this short name. Each test case gets its own GameObject named after the class.
                Type type = typeof(GameStateManager).Assembly.GetTypes().Single(t => t.Name == testCase && typeof(MonoBehaviour).IsAssignableFrom(t));
                new GameObject(testCase).AddComponent(type);
            }
        }

        private static void SetField(object a_Target, string a_Name, object a_Value)
        {
            // A name the class lacks makes GetField return null, so SetValue then throws. A value
            // of the wrong type also makes SetValue throw.
            a_Target.GetType().GetField(a_Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(a_Target, a_Value);
        }
    }
}
