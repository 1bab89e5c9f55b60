/*
 * Singleton base for plain classes: the first GetInstance call constructs T with its parameterless
 * constructor and then calls Initialize, and later calls return that same object.
 */
namespace DalreDex.Core {
	public class LazySingleton<T> where T: LazySingleton<T>, new() {
		// ====================================================================================================================
		private static T ms_Singleton;
		// ====================================================================================================================

		protected LazySingleton() { }
		static LazySingleton() { }

        // ====================================================================================================================

		public static T GetInstance() {
			// There is no locking, so creation assumes that calls come from a single thread.
			if(LazySingleton<T>.ms_Singleton == null) {
				LazySingleton<T>.ms_Singleton = new T();
				// Initialize runs after the field is assigned, so a GetInstance call made inside
				// Initialize returns the partly initialized instance instead of recursing.
				LazySingleton<T>.ms_Singleton.Initialize();
			}
			return LazySingleton<T>.ms_Singleton;
		}
		
		// ====================================================================================================================
		
		protected virtual void Initialize() { }
	}
}
