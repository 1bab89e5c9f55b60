/*
 * Scene-based singleton base: GetInstance looks for the objects of type T on first use and caches
 * the result only when exactly one exists. Zero or several matches log an error and return null,
 * and the cache stays empty, so the search runs again on the next call.
 */
using UnityEngine;

namespace DalreDex.Core {
	public class MonoSingleton<T>: MonoBehaviour where T: MonoBehaviour {
		// ====================================================================================================================
		private static T ms_Singleton;
		// ====================================================================================================================

		static MonoSingleton() { }
		
		// ====================================================================================================================

		public static T GetInstance() {
			if(MonoSingleton<T>.ms_Singleton == null) {
				// This scene search runs on every GetInstance call until a single instance has
				// been cached.
				T[] instances = (T[])FindObjectsOfType(typeof(T)); 

				if(instances.Length == 1) {
					MonoSingleton<T>.ms_Singleton = instances[0];
				} else if (instances.Length == 0) {
					Debug.LogError("No object found for singleton of type " + typeof(T).Name);
				} else {
					string listOfInstances = string.Empty;
					foreach(MonoBehaviour current in instances) {
						listOfInstances += "\n" + current.name;
					}
					Debug.LogError("There are multiple objects available for singleton of type " + typeof(T).Name + "\nGame object names are: " + listOfInstances);
				}
			}
			return MonoSingleton<T>.ms_Singleton;
		}

		/// <summary>
		/// Reports only whether an earlier GetInstance call cached an instance; it never searches
		/// the scene.
		/// </summary>
		public static bool HasInstance() {		
			// If singleton is null at the moment just return false immediately
			if(MonoSingleton<T>.ms_Singleton == null) {
				return false;
			}
			return true;
		}
	}
}
