/*
 * Lightweight checks: Check only logs an error to Unity's console and lets execution continue,
 * while Fail throws an AssertException that stops the current call chain.
 */
using UnityEngine;
using System;

namespace DalreDex.Core {
    public static class Assert {
        public static void Check(bool a_Condition, string a_Message) {
            if(!a_Condition) {
                Debug.LogError(a_Message);
            }
        }
        public static void Check(bool a_Condition) {
            Check(a_Condition, "Assertion failed");
        }
        public static void Fail(string a_Message) {
            throw new AssertException(a_Message);
        }
    }

    public class AssertException : Exception {
        public AssertException(string a_Message) : base(a_Message) {
            
        }
    }
}
