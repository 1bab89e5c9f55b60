using System;
using System.IO;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Faction;
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Dungeon.UtilityAbility;
using DalreDex.StaticData;
using DalreDex.Statistics;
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
            LeaveSingleton<FactionManager>();
            LeaveSingleton<UtilityAbilityManager>();
            LeaveSingleton<BattleAbilityManager>();
            LeaveSingleton<StatusEffectDataManager>();
            Output = new StringWriter();
            EngineHost.Output = Output;
            StartScene.Build(StartOptions.Parse(a_Args));
        }

        /// <summary>
        /// The game core state's singletons outlive a scene; a new run of the program starts
        /// without them.
        /// </summary>
        private static void LeaveSingleton<T>() where T : new()
        {
            if (Singleton<T>.HasInstance())
            {
                Singleton<T>.DestroyInstance();
            }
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

        /// <summary>The values written as static data, ready to be read back.</summary>
        public static StaticDataSerializer Written(params object[] a_Values)
        {
            MemoryStream stream = new MemoryStream();
            StaticDataSerializer writer = new StaticDataSerializer(stream, ESerializerState.Write);
            foreach (object item in a_Values)
            {
                object value = item;
                Type type = item as Type;
                if (type != null) { writer.Serialize(ref type); } else { writer.Serialize(item.GetType(), ref value); }
            }
            stream.Position = 0;
            return new StaticDataSerializer(stream, ESerializerState.Read);
        }
    }
}
