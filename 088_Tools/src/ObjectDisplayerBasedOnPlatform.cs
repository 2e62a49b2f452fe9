/*
 * Keeps its GameObject only when Application.platform is in _platformsConcerned, and otherwise
 * destroys it immediately at Awake; an empty list always destroys it.
 */
using UnityEngine;

namespace Tools {
internal sealed class ObjectDisplayerBasedOnPlatform : MonoBehaviour
{
    [SerializeField] private RuntimePlatform[] _platformsConcerned;
    
    private void Awake()
    {
        if (!IsConcerned())
        {
            DestroyImmediate(gameObject);
            return;
        }
    }

    private bool IsConcerned()
    {
        foreach (var platform in _platformsConcerned)
        {
            if (Application.platform == platform)
                return true;
        }

        return false;
    }
}
}
