/*
 * Keeps at most one instance of T per closed generic type in a static field; CreateInstance builds
 * it with new T(), and DestroyInstance clears it. CreateInstance must be called before
 * GetInstance, and both creating twice and destroying when no instance exists fail their asserts.
 */
using UnityEngine;

namespace DalreDex.Core
{
    public class Singleton<T> where T : new()
    {
        private static T    ms_Singleton = default(T);

        protected Singleton()
        {
        }

        public static T GetInstance()
        {
            Assert.Check(ms_Singleton != null, "No singleton of type " + typeof(T) + " found");

            return ms_Singleton;
        }

        public static void CreateInstance()
        {
            Assert.Check(ms_Singleton == null, "Unable to create singleton. An instance of " + typeof(T) + " already exists");

            ms_Singleton = new T();
        }

        public static void DestroyInstance()
        {
            Assert.Check(ms_Singleton != null, "Unable to destroy singleton. no instance of " + typeof(T) + " exists");

            ms_Singleton = default(T);
        }

        public static bool HasInstance()
        {
            return ms_Singleton != null;
        }
    }
}
