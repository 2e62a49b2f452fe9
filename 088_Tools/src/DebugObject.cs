/*
 * Destroys its GameObject at Awake unless Utils.IsDev returns true.
 */
using UnityEngine;

namespace Tools {
public class DebugObject : MonoBehaviour
{
    private void Awake()
    {
        if (!Utils.IsDev())
            Destroy(gameObject);
    }
}
}
