/*
 * Tests a visual scripting graph through its binary save and load. Each graph is built in memory,
 * written to a byte array by a write-mode VisualScriptingSerializer, and restored into a fresh
 * system before any update runs. The first two tests call UpdateSystem directly and read boolean
 * output gates. The third lets a dungeon level load the graph as a level asset, then drives it
 * with engine frames and UpdateDungeon. Static helpers find gates by hashed name, connect outputs
 * to inputs, and look up elements by type, so each queried element type must appear exactly once
 * in its graph.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DalreDex.Core.Serialization;
using DalreDex.Dungeon;
using DalreDex.Dungeon.Level;
using DalreDex.Dungeon.VisualScriptingPrimitives;
using DalreDex.Saving;
using DalreDex.VisualScripting;
using DalreDex.VisualScripting.Elements;
using UnityEngine;
using Xunit;
using HashCode = DalreDex.Core.HashCode;

namespace Game.Tests
{
    /// <summary>
    /// Runs a visual scripting system as the dungeon executor does: static data written by the
    /// system's own save, loaded into a new system, updated, its gates read.
    /// </summary>
    public class VisualScriptingTests
    {
        // Two constants of 3 into an IntCompare, its "==" into both inputs of a LogicAnd, the AND into
        // a LimitExecution (at most one execution).
        static byte[] BuildStaticData()
        {
            var system = new VisualScriptingSystem("Test");
            var constantA = system.CreateElement<ElementIntConstant>(new Vector2(0, 0));
            var constantB = system.CreateElement<ElementIntConstant>(new Vector2(0, 100));
            var compare = system.CreateElement<ElementIntCompare>(new Vector2(200, 50));
            var and = system.CreateElement<ElementLogicAnd>(new Vector2(400, 50));
            var limit = system.CreateElement<ElementLimitExecution>(new Vector2(600, 50));

            // Both constants hold 3, so after loading "==" should read true and "<" false.
            SetConstant(constantA, 3);
            SetConstant(constantB, 3);
            Connect(constantA, "Out", compare, "Input");
            Connect(constantB, "Out", compare, "Compare");
            // Both AND inputs come from the same "==" gate, so the AND output matches the
            // comparison result.
            Connect(compare, "==", and, "InputA");
            Connect(compare, "==", and, "InputB");
            Connect(and, "Output", limit, "InputGate");

            // Only the graph as built is saved here; runtime state such as an execution count goes
            // through SaveRuntimeDataTo, as the second test shows.
            return Write(system.SaveStaticDataTo);
        }

        [Fact]
        public void LoadedSystemPassesValuesOneElementPerUpdate()
        {
            VisualScriptingSystem system = Load(BuildStaticData());

            // A value crosses one connection per update: the first update sets the comparison, the
            // second the AND, the third the limit's output gate.
            system.UpdateSystem();
            Assert.True(Output<ElementIntCompare>(system, "=="));
            Assert.False(Output<ElementIntCompare>(system, "<"));
            Assert.False(Output<ElementLogicAnd>(system, "Output"));

            system.UpdateSystem();
            Assert.True(Output<ElementLogicAnd>(system, "Output"));
            Assert.False(Output<ElementLimitExecution>(system, "OutputGate"));

            system.UpdateSystem();
            Assert.True(Output<ElementLimitExecution>(system, "OutputGate"));
        }

        [Fact]
        public void RestoredExecutionCountKeepsTheLimitReached()
        {
            byte[] staticData = BuildStaticData();
            VisualScriptingSystem first = Load(staticData);
            // Three updates are what the value needs to reach the limit, as the first test traces,
            // so after them the limit has executed once.
            RunUpdates(first, 3);
            Assert.True(Output<ElementLimitExecution>(first, "OutputGate"));

            // The runtime data is written with DungeonPersistent and read back below with the same
            // save type.
            byte[] runtimeData = Write(s => first.SaveRuntimeDataTo(s, ESaveType.DungeonPersistent));

            // The static data is restored first to rebuild the graph, and the runtime data is then
            // read onto that graph.
            VisualScriptingSystem restored = Load(staticData);
            restored.LoadRuntimeDataFrom(Reader(runtimeData), ESaveType.DungeonPersistent);
            RunUpdates(restored, 3);

            // The input arrives again, but the restored count of one is already the limit.
            Assert.True(Output<ElementLogicAnd>(restored, "Output"));
            Assert.False(Output<ElementLimitExecution>(restored, "OutputGate"));
        }

        // The dungeon path: a level holding a trigger volume and the executor, whose system (the
        // volume's "Trigger Entered" into a LimitExecution of two) is the level's VSData asset,
        // written by the system's own save; the executor creates it when the level has loaded.
        [Fact]
        public void TheLevelsSystemPulsesOnTwoEntriesOfItsTriggerVolumeAndDropsTheThird()
        {
            // The level name, the chunk name and the VSData_Hall folder all use "Hall".
            DungeonLevelManager level = DungeonTests.StartLoadingLevel("Hall");

            GameObject chunk = new GameObject("Hall");
            GameObject volume = new GameObject("Volume");
            volume.transform.parent = chunk.transform;
            volume.AddComponent<BoxCollider>();
            GameObject scripts = new GameObject("Scripts");
            scripts.transform.parent = chunk.transform;
            VisualScriptingDataComponent data = scripts.AddComponent<VisualScriptingDataComponent>();
            scripts.AddComponent<DungeonVisualScriptingExecutor>();

            var system = new VisualScriptingSystem("Doors");
            var enter = system.CreateElement<ElementDungeonTriggerEnter>(new Vector2(0, 0));
            var limit = system.CreateElement<ElementLimitExecution>(new Vector2(200, 0));
            PropertyInfo target = typeof(ElementDungeonTriggerEnter).GetProperty("TargetVolume", BindingFlags.Instance | BindingFlags.NonPublic);
            // The trigger volume component is added to the same object that carries the
            // BoxCollider, and the element's private TargetVolume property is set through an
            // ExposedProperty.
            new ExposedProperty(enter, target, "TargetVolume", true).SetValue(volume.AddComponent<DungeonTriggerVolume>());
            FieldInfo maximum = typeof(ElementLimitExecution).GetField("m_MaxExecutions", BindingFlags.Instance | BindingFlags.NonPublic);
            // The private m_MaxExecutions field is set to 2 through an ExposedField, so only the
            // first two entries should get through.
            new ExposedField(limit, maximum, "MaxExecutions", true).SetValue(2);
            Connect(enter, "Trigger Entered", limit, "InputGate");
            // The asset is test data: no level scene runs outside the tests.
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "VSData_Hall");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "Doors.bytes"), Write(system.SaveStaticDataTo));
            try
            {
                chunk.AddComponent<DungeonLevelChunk>();
                // The folder is deleted right after this one frame, so the executor must read
                // Doors.bytes during that frame; the system count checked below confirms it did.
                EngineHost.Frame();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
            Assert.Equal(1, data.GetSystemCount());
            VisualScriptingSystem loaded = data.GetSystemByIndex(0);
            Assert.Equal("Doors", loaded.SystemName);

            GameObject body = new GameObject("Body");
            body.tag = "Player";
            body.AddComponent<BoxCollider>();
            // A Rigidbody is added because Unity needs one on at least one of two colliders before
            // it reports contact between them.
            body.AddComponent<Rigidbody>();
            var outputs = new System.Collections.Generic.List<bool>();
            for (int i = 0; i < 3; ++i)
            {
                // Each pass moves the body to the origin, inside the volume, then runs two dungeon
                // updates and records the gate after each, then moves the body out to x = 10.
                body.transform.position = new Vector3(0, 0, 0);
                EngineHost.Frame();
                level.UpdateDungeon();
                outputs.Add(Output<ElementLimitExecution>(loaded, "OutputGate"));
                level.UpdateDungeon();
                outputs.Add(Output<ElementLimitExecution>(loaded, "OutputGate"));
                body.transform.position = new Vector3(10, 0, 0);
                EngineHost.Frame();
            }
            // The first and second entries each give true then false, so the gate is true for one
            // update only. The third entry gives false twice because the limit of two has been
            // used up.
            Assert.Equal(new[] { true, false, true, false, false, false }, outputs);
        }

        static void SetConstant(ElementBase a_Constant, int a_Value)
        {
            FieldInfo field = typeof(ElementIntConstant).GetField("m_ConstantValue", BindingFlags.Instance | BindingFlags.NonPublic);
            // The constant's private m_ConstantValue field is written through the same
            // ExposedField wrapper the level test uses for MaxExecutions.
            new ExposedField(a_Constant, field, "Value", true).SetValue(a_Value);
        }

        static GateBase Gate(ElementBase a_Element, string a_GateName)
        {
            // Gates are found by the HashCode of their name, so the string must exactly match the
            // gate's name, including spaces as in "Trigger Entered".
            return a_Element.FindGate(new HashCode(a_GateName));
        }

        static void Connect(ElementBase a_From, string a_Output, ElementBase a_To, string a_Input)
        {
            Gate(a_From, a_Output).ConnectTo(Gate(a_To, a_Input));
        }

        static bool Output<T>(VisualScriptingSystem a_System, string a_GateName)
        {
            // Single throws unless the system holds exactly one element of type T.
            return Gate(a_System.GetElementList().Single(e => e is T), a_GateName).GetValue<bool>();
        }

        static void RunUpdates(VisualScriptingSystem a_System, int a_Count)
        {
            for (int i = 0; i < a_Count; ++i)
            {
                a_System.UpdateSystem();
            }
        }

        static byte[] Write(Action<VisualScriptingSerializer> a_Save)
        {
            var stream = new MemoryStream();
            a_Save(new VisualScriptingSerializer(stream, ESerializerState.Write));
            // ToArray returns every byte written, whatever the stream's current position.
            return stream.ToArray();
        }

        static VisualScriptingSerializer Reader(byte[] a_Data)
        {
            return new VisualScriptingSerializer(new MemoryStream(a_Data), ESerializerState.Read);
        }

        static VisualScriptingSystem Load(byte[] a_StaticData)
        {
            // The name passed here is "Test" no matter which graph the data came from.
            var system = new VisualScriptingSystem("Test");
            system.RestoreStaticDataFrom(Reader(a_StaticData));
            return system;
        }
    }
}
