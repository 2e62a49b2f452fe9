/*
 * Immediately destroys its GameObject at Awake when Utils.IsMobilePlateform, given _runtime,
 * returns true.
 */
using UnityEngine;

namespace Tools {
internal sealed class NotMobileObject : MonoBehaviour
{
    [SerializeField] private bool _runtime;
    
    private void Awake()
    {
        if (Utils.IsMobilePlateform(_runtime))
        {
            DestroyImmediate(gameObject);
        }
    }
}
}
