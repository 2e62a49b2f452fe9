/*
 * Destroys its own object on Awake unless Steamworks is enabled, and the shown check always
 * returns false.
 */
using UnityEngine;

namespace SteamworksHelper
{
    internal sealed class SteamOnlyObject : MonoBehaviour
    {
        private void Awake()
        {
            if (!SteamworkUtils.IsSteamworkEnabled())
            {
                DestroyImmediate(gameObject);
                return;
            }
        }
    }
}
