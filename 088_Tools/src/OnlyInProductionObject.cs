/*
 * Destroys its GameObject at Awake unless Utils.IsProd returns true.
 */
using UnityEngine;

namespace Tools {
internal sealed class OnlyInProductionObject : MonoBehaviour
{
    private void Awake()
    {
        if (!Utils.IsProd())
            Destroy(gameObject);
    }
}
}
