/*
 * Destroys its GameObject at Awake when not running inside the Unity Editor.
 */
using UnityEngine;

namespace Tools {
internal sealed class EditorOnlyObject : MonoBehaviour
{
    private void Awake()
    {
        if (!Utils.IsUnityEditor())
        {
            Destroy(gameObject);
        }
    }
}
}
