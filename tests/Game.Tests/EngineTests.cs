/*
 * Checks the core pieces the game rests on, each after TestScene.Start has built a fresh scene in
 * the empty debug state: singleton lookup before and after destruction, coroutine stepping with a
 * nested routine, the game state queue that applies on the next update, and the downward ground
 * raycast. EngineHost.Frame and Frames advance time, so each assertion is placed before or after a
 * given frame.
 */
using System.Collections;
using DalreDex;
using DalreDex.Core;
using DalreDex.Core.CCoroutine;
using DalreDex.GameState;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The game's own core classes running on the stand-in engine's frame loop, as the start scene
    /// joins them.
    /// </summary>
    public class EngineTests
    {
        [Fact]
        public void MonoSingletonFindsTheOneInstanceAndNoneOnceItIsDestroyed()
        {
            TestScene.Start("--state", "EmptyDebugState");
            GameStateManager manager = MonoSingleton<GameStateManager>.GetInstance();
            Assert.NotNull(manager);

            // Destroy only takes effect at the end of a frame, so the frame below is what removes
            // the manager.
            Object.Destroy(manager.gameObject);
            EngineHost.Frame();

            // Compared with == rather than Assert.Null because Unity's overloaded equality reports
            // a destroyed object as null.
            Assert.True(MonoSingleton<GameStateManager>.GetInstance() == null);
        }

        [Fact]
        public void CCoroutineStepsOncePerFrameAndRunsANestedRoutineFirst()
        {
            TestScene.Start("--state", "EmptyDebugState");
            var steps = new System.Collections.Generic.List<string>();
            IEnumerator Inner() { steps.Add("inner"); yield return null; }
            IEnumerator Outer() { steps.Add("outer 1"); yield return Inner(); steps.Add("outer 2"); }
            CCoroutine routine = new CCoroutine(Outer());

            EngineHost.Frames(6);

            Assert.Equal(new[] { "outer 1", "inner", "outer 2" }, steps);
            Assert.True(routine.IsStopped);
        }

        [Fact]
        public void GameStateManagerPushesAQueuedStateOnTheNextUpdate()
        {
            TestScene.Start("--state", "EmptyDebugState");
            EngineHost.Frames(2);
            GameStateManager manager = MonoSingleton<GameStateManager>.GetInstance();
            manager.EnterGameState(new GameStateParameters(EGameStateType.MainMenu));
            // EnterGameState only queues the state; it is not found until a frame has run.
            Assert.Null(manager.FindFirstGameStateOfType(EGameStateType.MainMenu));

            EngineHost.Frame();

            Assert.NotNull(manager.FindFirstGameStateOfType(EGameStateType.MainMenu));
        }

        [Fact]
        public void GeometryRaycastHitsWalkableGeometryAndPassesThroughOtherLayers()
        {
            TestScene.Start("--state", "EmptyDebugState");
            GameObject floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
            floor.layer = LayerMask.NameToLayer("WalkableGeometry");
            floor.transform.position = new Vector3(0, -1, 0);
            GameObject useable = GameObject.CreatePrimitive(PrimitiveType.Cube);
            useable.layer = LayerMask.NameToLayer("UseableObject");
            useable.transform.position = new Vector3(0, 2, 0);

            // A primitive cube is one unit high, so the floor at y -1 has its top at -0.5; the
            // cube on the UseableObject layer at y 2 lies in between and is passed.
            RaycastHit hit = WorldUtilities.GetGroundPosition(new Vector3(0, 5, 0));

            Assert.Same(floor.transform, hit.transform);
            Assert.Equal(-0.5f, hit.point.y, 3);
        }
    }
}
