/*
 * Enters the empty debug state on start, then every frame fills a new list with 100000 lambdas.
 * The for loop variable is shared, so they all capture one closure, and none of them is ever
 * called.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.GameState;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class TestCaseClosureGarbage : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));
        }
    
        // Update is called once per frame
        void Update()
        {
            List<Func<int, int>> functions = new List<Func<int,int>>();
            for (int i = 0; i < 100000; i++)
            {
                functions.Add(p => p * i++);
            }
        }
    }
}
