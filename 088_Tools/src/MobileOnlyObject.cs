/*
 * Immediately destroys its GameObject at Awake unless the platform is mobile, or is WebGL when
 * _allowAlsoOnWebGL is set.
 */
using UnityEngine;

namespace Tools {
internal sealed class MobileOnlyObject : MonoBehaviour
{
    [SerializeField] private bool _allowAlsoOnWebGL;
    [SerializeField] private bool _runtime;
    private void Awake()
    {
        if (_allowAlsoOnWebGL && Utils.IsWebGL(_runtime)) return;
        
        if (!Utils.IsMobilePlateform(_runtime))
        {
            DestroyImmediate(gameObject);
        }
    }
}
}
