/*
 * A scene singleton: the first instance to run Awake is kept, and later ones are destroyed
 * immediately.
 */
using UnityEngine;

namespace Tools {
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    [SerializeField] private bool _persistant;

    protected static T _instance;
    public static T Instance {
        get { return _instance; }
    }

    /// <summary>
    /// Returns false for a destroyed duplicate so that overriding Awake methods can stop early;
    /// Instance stays null until some Awake has run.
    /// </summary>
    protected virtual bool Awake()
    {
        if (_instance != null && _instance != this) {
            DestroyImmediate(gameObject);
            return false;
        }

        if (_persistant)
        {
            DontDestroyOnLoad(gameObject);
        }

        _instance = GetComponent<T>();
        
        return true;
    }
}
}
