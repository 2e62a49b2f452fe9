/*
 * Immediately destroys its GameObject at Awake unless Utils.IsIOS, given _runtime, returns true.
 */
using UnityEngine;

namespace Tools {
public class IOSOnlyObject : MonoBehaviour
{
    [SerializeField] private bool _runtime;
    private void Awake()
    {
        if (!Utils.IsIOS(_runtime))
        {
            DestroyImmediate(gameObject);
        }
    }
}
}
