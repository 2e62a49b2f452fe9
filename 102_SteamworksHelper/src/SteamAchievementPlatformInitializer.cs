/*
 * A component whose Start method is empty, so it does nothing when run.
 */
using UnityEngine;

namespace SteamworksHelper
{
    internal sealed class SteamAchievementPlatformInitializer : MonoBehaviour
    {
        private void Start()
        {
        }
    }
}
