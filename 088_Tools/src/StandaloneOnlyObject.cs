/*
 * Immediately destroys its GameObject at Awake unless Utils.IsStandalone, given _runtime, returns
 * true.
 */
using UnityEngine;

namespace Tools {
public class StandaloneOnlyObject : MonoBehaviour
{
    [SerializeField] private bool _runtime;
    private void Awake()
    {
        if (!Utils.IsStandalone(_runtime))
        {
            DestroyImmediate(gameObject);
        }
    }
}
}
