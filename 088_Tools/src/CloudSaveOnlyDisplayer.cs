/*
 * Removes its GameObject at Awake unless Utils reports cloud save as implemented; Destroy takes
 * effect at the end of the frame.
 */
namespace Tools {
using UnityEngine;

internal sealed class CloudSaveOnlyDisplayer : MonoBehaviour
{
    private void Awake()
    {
        if (!Utils.IsCloudSaveImplemented())
        {
            Destroy(gameObject);
            return;
        }
    }
}
}
