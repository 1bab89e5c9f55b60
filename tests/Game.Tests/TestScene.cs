using System.IO;
using Start;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Builds the start scene as the start program does, on a fresh engine, and runs input script
    /// lines through the stand-in's loop; what the game logs and every screen dump are kept.
    /// </summary>
    internal static class TestScene
    {
        public static StringWriter Output { get; private set; }

        public static void Start(params string[] a_Args)
        {
            EngineHost.Reset();
            Output = new StringWriter();
            EngineHost.Output = Output;
            StartScene.Build(StartOptions.Parse(a_Args));
        }

        /// <summary>Runs the lines and returns what they wrote.</summary>
        public static string Run(params string[] a_ScriptLines)
        {
            int start = Output.GetStringBuilder().Length;
            foreach (string line in a_ScriptLines)
            {
                EngineHost.Execute(line);
            }
            return Output.ToString().Substring(start);
        }
    }
}
