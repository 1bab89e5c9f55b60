using DalreDex.Core;
using DalreDex.Saving;
using UnityEngine;

namespace DalreDex
{
	/// <summary>
	/// Lazily finds the single scene instance of T and caches it.
	/// </summary>
	public abstract class SaveableMonoSingleton<T> : SavableComponent where T : SavableComponent
	{
        static             T ms_Singleton;
 
        protected SaveableMonoSingleton() { }

		public static T GetInstance()
		{
			if(SaveableMonoSingleton<T>.ms_Singleton == null)
            {
                SaveableMonoSingleton<T>.ms_Singleton = (T)FindObjectOfType(typeof(T));
                // If nothing is found, an error is logged and null is returned. The search runs
                // again on the next call.
                if (SaveableMonoSingleton<T>.ms_Singleton == null)
                {
                    Debug.LogError("No object found for singleton of type " + typeof(T).Name);
                }
            }

			return SaveableMonoSingleton<T>.ms_Singleton;
		}
	}
}
