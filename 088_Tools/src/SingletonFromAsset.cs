using UnityEngine;
namespace Tools
{
    /// <summary>
    /// Inherit from this base class to create a singleton, who's instance is instanciated from Resources folder if it doesn't already exists.
    /// If your class is intended to be a singleton, make it inherit from this class instead of MonoBehavior,
    /// ensuring there will only be one instance of it through the scene.
    /// e.g. public class MyClassName : SingletonFromAsset<MyClassName> {...}
    /// </summary> 
    public abstract class SingletonFromAsset<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Static per T. After any instance of T is destroyed or the application quits, Instance
        /// returns null so teardown code cannot spawn a fresh copy.
        /// </summary>
        private static bool _shuttingDown = false;
        private static object _lock = new object();
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_shuttingDown) { return null; }

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // An instance already in the scene is preferred over loading one from
                        // Resources.
                        _instance = (T)FindFirstObjectByType(typeof(T));
                        if (_instance == null)
                        {
                            string singletonName = typeof(T).Name;
                            var singletonObject = Resources.Load(AssetPathAttribute.GetPathFromAttribute<T>());
                            // Nothing at the attribute's path gives null and caches nothing, so
                            // the next access tries again.
                            if (singletonObject == null) { return null; }

                            GameObject singletonGameObject = Instantiate(singletonObject) as GameObject;
                            // The component may sit on a child of the prefab. The root is renamed
                            // and kept across scene loads.
                            _instance = singletonGameObject.GetComponentInChildren<T>();
                            singletonGameObject.name = singletonName + " (Singleton)";
                            DontDestroyOnLoad(singletonGameObject);
                        }
                    }
                    return _instance;
                }
            }
        }

        private void OnApplicationQuit()
        {
            _shuttingDown = true;
        }

        private void OnDestroy()
        {
            _shuttingDown = true;
        }
    }
}
