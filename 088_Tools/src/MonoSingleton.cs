/*
 * Gives lazy access to one component of type T, which is found in the scene or else created on a
 * new persistent GameObject.
 */
using UnityEngine;

namespace Tools {
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	static bool _shuttingDown = false;
	static object _lock = new object ();
	static T _instance;

	public static T Instance {
		get {
			// Once any instance is destroyed or the app quits, this per-T flag stays set and
			// Instance returns null from then on.
			if (_shuttingDown) {
				return null;
			}

			lock (_lock) {
				if (_instance == null) {
					_instance = (T)FindFirstObjectByType(typeof(T));

					if (_instance == null) {
						var singleton = new GameObject ();
						_instance = singleton.AddComponent<T> ();
						singleton.name = typeof(T) + " (Singleton)";
						DontDestroyOnLoad (singleton);
					}
				}

				return _instance;
			}
		}
	}

	void OnApplicationQuit() {
        _shuttingDown = true;
    }

    void OnDestroy() {
        _shuttingDown = true;
    }
}
}
