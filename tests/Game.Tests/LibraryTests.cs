/*
 * Drives assorted library classes through their public calls, each fact building inputs, calling
 * the class and asserting on what comes back. Facts that create GameObjects or read engine state
 * first call EngineHost.Reset or TestScene.Start. Facts that change process-wide state, such as
 * the working directory or the TZ variable, put it back in a finally block so later tests see the
 * old values. The hash-code fact also clears the singleton's private static field by reflection,
 * so the next GetInstance must build a new database from what the first one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalreDex;
using DalreDex.BattleSystem.AI;
using DalreDex.BattleSystem.Grid;
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.Messages;
using DalreDex.Saving;
using DalreDex.Utility;
using DalreDex.Utility.ArithmaticHelper;
using HashCode = DalreDex.Core.HashCode;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Library pieces that nothing in src/ calls yet, through their public calls.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// Runs in a new temporary folder because the database's file is written and read relative
        /// to the working directory. The finally block restores the old directory before deleting
        /// the folder, even when an assertion fails.
        /// </summary>
        [Fact]
        public void HashCodeDatabaseSavesTranslationsAndLoadsThemBack()
        {
            string previous = Directory.GetCurrentDirectory();
            string folder = Directory.CreateTempSubdirectory().FullName;
            Directory.SetCurrentDirectory(folder);
            try
            {
                HashCode hash = new HashCode("Player");
                HashCodeDatabase.GetInstance().SignalHashCodeCreated(hash, "Player");
                // A second registration for the same hash adds a value rather than replacing the
                // first one, which is why the translation below lists Player at index 0 and 42 at
                // index 1.
                HashCodeDatabase.GetInstance().SignalHashCodeCreated(hash, 42UL);
                // A fresh instance loads the file the adds wrote.
                typeof(LazySingleton<HashCodeDatabase>).GetField("ms_Singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Assert.Equal("{ [0] => (Player) [1] => (42) }", HashCodeDatabase.GetInstance().TranslateHashCode(hash, false));
                // A hash that was never registered, here Enemy, gets the fixed not-found text
                // instead of an exception.
                Assert.Equal("HashCode Not Found In Database!", HashCodeDatabase.GetInstance().TranslateHashCode(new HashCode("Enemy"), true));
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// One stream serves both ends. The writer appends an int and then a Vector3, SeekBegin
        /// rewinds, and the reader must call Serialize in the same order with the same types to get
        /// them back. The locals are zeroed before reading, so the assertions pass only if the
        /// reader filled them.
        /// </summary>
        [Fact]
        public void ObjectAndSerializationHelperRoundTripThroughBinaryFormatter()
        {
            MemoryStream stream = new MemoryStream();
            ObjectSerializer writer = new ObjectSerializer(stream, ObjectSerializer.ESerializerState.Write);
            int number = 7;
            Vector3 vector = new Vector3(1, 2, 3);
            writer.Serialize(ref number);
            writer.Serialize(ref vector);
            // Without this rewind the reader would start at the end of the written data.
            writer.SeekBegin();
            ObjectSerializer reader = new ObjectSerializer(stream, ObjectSerializer.ESerializerState.Read);
            number = 0;
            vector = Vector3.zero;
            reader.Serialize(ref number);
            reader.Serialize(ref vector);
            Assert.Equal(7, number);
            Assert.Equal(new Vector3(1, 2, 3), vector);

            // The same round trip through a byte array instead of a caller-held stream, with a
            // reference type.
            byte[] bytes = SerializationHelper.SerializeObjectToByteArray(new List<string> { "a", "b" });
            Assert.Equal(new List<string> { "a", "b" }, SerializationHelper.DeserializeObjectFromByteArray<List<string>>(bytes));
        }

        /// <summary>
        /// Handlers are keyed by exact message type. A second registration for the same type throws
        /// ArgumentException. After deregistration, sending that type throws a plain Exception
        /// (Assert.Throws demands the exact type) rather than being dropped silently.
        /// </summary>
        [Fact]
        public void MessageHandlerComponentSendsToTheHandlerOfTheExactType()
        {
            EngineHost.Reset();
            MessageHandlerComponent handlers = new GameObject("Handlers").AddComponent<MessageHandlerComponent>();
            MessageBase received = null;
            handlers.RegisterMessageHandler<MessageBase>(typeof(MessageBase), a_Message => received = a_Message);
            Assert.Throws<ArgumentException>(() => handlers.RegisterMessageHandler<MessageBase>(typeof(MessageBase), a_Message => { }));
            MessageBase message = new MessageBase();
            handlers.SendMessage(message);
            Assert.Same(message, received);
            handlers.DeregisterMessageHandler<MessageBase>(typeof(MessageBase));
            Assert.Throws<Exception>(() => handlers.SendMessage(message));
        }

        /// <summary>
        /// Group rectangles nest like a stack, and the reported size is that of the innermost open
        /// group. After the 50x40 group ends, the 300x200 group is current again (height 200).
        /// After both end, the size returns to the 1280x720 seen right after EngineHost.Reset.
        /// </summary>
        [Fact]
        public void GUIHelperTracksTheInnermostGroupSize()
        {
            EngineHost.Reset();
            Assert.Equal(new Vector2(1280, 720), GUIHelper.guiAreaSize);
            GUIHelper.BeginGroup(new Rect(10, 10, 300, 200));
            GUIHelper.BeginGroup(new Rect(0, 0, 50, 40));
            Assert.Equal(50, GUIHelper.guiAreaWidth);
            GUIHelper.EndGroup();
            Assert.Equal(200, GUIHelper.guiAreaHeight);
            GUIHelper.EndGroup();
            Assert.Equal(new Vector2(1280, 720), GUIHelper.GetGUIAreaSize());
        }

        /// <summary>
        /// Int division truncates toward zero, so -7 / 2 gives -3 and not -4. Compare with
        /// LessOrEqual accepts equal operands. Float division keeps the fraction, so 7 * 1 / 2
        /// gives 3.5.
        /// </summary>
        [Fact]
        public void ArithmaticHelpersComputeForTheirType()
        {
            IArithmaticHelper<int> ints = ArithmaticHelperFactory.GetArithmaticHelper<int>();
            Assert.Equal(-3, ints.Divide(-7, 2));
            Assert.Equal(5, ints.Substract(ints.Add(2, 4), 1));
            Assert.True(ints.Compare(2, 2, EComparison.LessOrEqual));
            IArithmaticHelper<float> floats = ArithmaticHelperFactory.GetArithmaticHelper<float>();
            Assert.Equal(3.5f, floats.Divide(floats.Multiply(7, 1), 2));
            Assert.False(floats.Compare(1, 2, EComparison.Greater));
        }

        /// <summary>
        /// Both points and both tangents lie on the x axis, and each tangent equals the chord from
        /// (0,0) to (2,0). The cubic then reduces to a straight line traced at constant speed: the
        /// midpoint is (1,0), the length is 2 to three decimals, and the direction is the
        /// normalized tangent (1,0), not its raw length 2.
        /// </summary>
        [Fact]
        public void HermiteSplineWithStraightTangentsIsALine()
        {
            HermiteSpline spline = new HermiteSpline();
            spline.SetPoints(new Vector2(2, 0), new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 0));
            Assert.Equal(new Vector2(1, 0), spline.Evaluate(0.5f));
            Assert.Equal(2f, spline.GetLength(), 3);
            Assert.Equal(new Vector2(1, 0), spline.GetDirection(0.5f));
        }

        /// <summary>
        /// Bytes come most significant first: 258 is 0x0102, giving 0,0,1,2, and 1.0f gives its
        /// IEEE 754 bit pattern 3F800000. The Get*FromBytes calls read that same order back.
        /// </summary>
        [Fact]
        public void BitConverterUtilityWritesBigEndian()
        {
            Assert.Equal(new byte[] { 0, 0, 1, 2 }, BitConverterUtility.GetBytes(258));
            Assert.Equal(258, BitConverterUtility.GetInt32FromBytes(BitConverterUtility.GetBytes(258)));
            Assert.Equal(new byte[] { 0x3F, 0x80, 0, 0 }, BitConverterUtility.GetBytes(1.0f));
            Assert.Equal(-2.5f, BitConverterUtility.GetFloatFromBytes(BitConverterUtility.GetBytes(-2.5f)));
        }

        /// <summary>
        /// The TZ variable is swapped and the cached zone data cleared so the process sees the new
        /// zone. The finally block restores the old value, which removes the variable if it was
        /// unset, and clears the cache again.
        /// </summary>
        [Fact]
        public void TimeUtilitiesCountSecondsSinceTheirEpochs()
        {
            // Counted in UTC, even where the local offset today (Apia: +13) is not the one at
            // either epoch (-11).
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Pacific/Apia");
            TimeZoneInfo.ClearCachedData();
            try
            {
                // Each check allows two seconds either side for the gap between reading the clock
                // here and inside the utilities. Adding the fixed offset between the two epochs
                // turns seconds since 2010 into Unix seconds.
                ulong now = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                Assert.InRange(TimeUtilities.GetUnixTimestamp(), now - 2, now + 2);
                Assert.InRange((ulong)TimeUtilities.GetTimeSince2010() + 1262304000UL, now - 2, now + 2);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        /// <summary>
        /// UseObject raises its event once per call. For the trigger, Unity reports trigger
        /// contacts only when one collider has a Rigidbody, so the mover carries one. The mover
        /// starts 5 units away, so two frames pass with no entry. After it is moved onto the
        /// trigger, two more frames let physics report the enter with the mover's own collider.
        /// </summary>
        [Fact]
        public void UseableObjectAndHookableGameObjectRaiseTheirEvents()
        {
            EngineHost.Reset();
            UseableObject useable = new GameObject("Lever").AddComponent<UseableObject>();
            int used = 0;
            useable.OnObjectUsedEvent += () => ++used;
            useable.UseObject();
            Assert.Equal(1, used);

            GameObject trigger = new GameObject("Trigger");
            trigger.AddComponent<BoxCollider>().isTrigger = true;
            Collider entered = null;
            trigger.AddComponent<HookableGameObject>().OnTriggerEnterEvent += a_Other => entered = a_Other;
            GameObject mover = new GameObject("Mover");
            mover.transform.position = new Vector3(5, 0, 0);
            BoxCollider moverCollider = mover.AddComponent<BoxCollider>();
            mover.AddComponent<Rigidbody>();
            EngineHost.Frames(2);
            Assert.Null(entered);
            mover.transform.position = Vector3.zero;
            EngineHost.Frames(2);
            Assert.Same(moverCollider, entered);
        }

        /// <summary>
        /// Has nothing to save, so the fact below exercises only the singleton lookup.
        /// </summary>
        private class TestSingleton : SaveableMonoSingleton<TestSingleton>
        {
            protected override void SerializeData(SavableObjectSerializer a_Serializer)
            {
            }
        }

        /// <summary>
        /// The first GetInstance runs with no such component in the scene, returns null and logs an
        /// error. After a component is added, the next call finds it, so a failed lookup is not
        /// remembered.
        /// </summary>
        [Fact]
        public void SaveableMonoSingletonFindsItsComponentInTheScene()
        {
            TestScene.Start("--state", "EmptyDebugState");
            Assert.Null(TestSingleton.GetInstance());
            Assert.Contains("[Error] No object found for singleton of type TestSingleton", TestScene.Output.ToString());
            TestSingleton instance = new GameObject("Singleton").AddComponent<TestSingleton>();
            Assert.Same(instance, TestSingleton.GetInstance());
        }

        /// <summary>
        /// Draw calls are queued, not made at once. The first OnDrawGizmos replays the colour and
        /// sphere, which leaves Gizmos.color red. The second call has nothing left to replay and
        /// leaves white untouched.
        /// </summary>
        [Fact]
        public void GizmoHelperReplaysItsQueuedDrawsOnce()
        {
            EngineHost.Reset();
            GizmoHelper gizmos = new GameObject("Gizmos").AddComponent<GizmoHelper>();
            gizmos.SetColor(Color.red);
            gizmos.DrawSphere(Vector3.zero, 1);
            Gizmos.color = Color.white;
            gizmos.OnDrawGizmos();
            Assert.Equal(Color.red, Gizmos.color);
            Gizmos.color = Color.white;
            gizmos.OnDrawGizmos();
            Assert.Equal(Color.white, Gizmos.color);
        }

        /// <summary>
        /// The manager is a shared singleton, so the entry is picked out by its brains object.
        /// Entries are kept in descending ResultPriority: adding 1 and then 5 lists 5 first.
        /// ClearEvaluationData empties the list in place, so the object fetched before the clear is
        /// itself left empty.
        /// </summary>
        [Fact]
        public void EvaluationDebugManagerKeepsEachBrainsDataBestFirst()
        {
            AIBrains brains = new AIBrains(null);
            EvaluationDebugManager manager = EvaluationDebugManager.GetInstance();
            manager.AddEvaluationData(brains, new EvaluationDebugData(null, 1, null) { ResultPriority = 1 });
            manager.AddEvaluationData(brains, new EvaluationDebugData(null, 1, null) { ResultPriority = 5 });
            EvaluationDebugManager.EvaluationData data = Assert.Single(manager.GetAllEvaluationData(), a_Data => a_Data.Brains == brains);
            Assert.Equal(new[] { 5f, 1f }, data.Data.ConvertAll(a_Data => a_Data.ResultPriority));
            manager.ClearEvaluationData(brains);
            Assert.Empty(data.Data);
        }

        /// <summary>
        /// The results match the usual axial hex distance (|dq| + |dr| + |dq + dr|) / 2: (2 + 1 +
        /// 1) / 2 = 2 and (3 + 0 + 3) / 2 = 3.
        /// </summary>
        [Fact]
        public void AxialDistanceCountsHexSteps()
        {
            Assert.Equal(2f, AxialCoordinate.Distance(new AxialCoordinate(0, 0), new AxialCoordinate(2, -1)));
            Assert.Equal(3f, AxialCoordinate.Distance(new AxialCoordinate(1, 1), new AxialCoordinate(-2, 1)));
        }

        /// <summary>
        /// Vectors are comma-separated components. A colour is six hex digits for red, green and
        /// blue, with alpha after a comma, so FF8000,1 gives (1, 128/255, 0, 1). A TextLabel is
        /// parsed from its label ID name, and a float goes through type conversion.
        /// </summary>
        [Fact]
        public void StringParserReadsVectorsHexColoursAndLabelsAndFallsBackToTypeConverters()
        {
            Assert.Equal(new Vector3(1, -2, 3), StringParser.Parse(typeof(Vector3), "1,-2,3"));
            Assert.Equal(new Color(1, 128 / 255f, 0, 1), StringParser.Parse(typeof(Color), "FF8000,1"));
            Assert.Equal(ELabelID.Label_Invalid, ((TextLabel)StringParser.Parse(typeof(TextLabel), "Label_Invalid")).LabelID);
            Assert.Equal(2.5f, StringParser.Parse(typeof(float), "2.5"));
        }

        /// <summary>
        /// A unit from the started battle that is not moving is predicted to stay at its current
        /// position.
        /// </summary>
        [Fact]
        public void PredictPositionKeepsAStandingUnitInPlace()
        {
            BattleTests.StartBattle();
            DalreDex.BattleSystem.Unit.BattleUnit alex = BattleTests.Unit("Alex");
            Assert.Equal(alex.transform.position, AIUtilities.PredictPosition(alex, 2));
        }
    }
}
