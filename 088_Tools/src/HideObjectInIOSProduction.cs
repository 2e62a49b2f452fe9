/*
 * Destroys its GameObject at Awake when Utils.IsIOS, given _runtime, and Utils.IsProd are both
 * true.
 */
using UnityEngine;

namespace Tools {
internal sealed class HideObjectInIOSProduction : MonoBehaviour
{
    [SerializeField]
    private bool _runtime;

    private void Awake()
    {
        if (Utils.IsIOS(_runtime) && Utils.IsProd())
        {
            Destroy(gameObject);
        }
    }
}
}
