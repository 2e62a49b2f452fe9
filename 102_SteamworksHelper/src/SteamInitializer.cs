/*
 * Inspector settings for Steam startup: an app id asset and an editor quit flag, while Initialized
 * always reports false.
 */
using UnityEngine;

namespace SteamworksHelper
{
    [DisallowMultipleComponent]
    internal class SteamInitializer : MonoBehaviour
    {
        public static bool Initialized => false;
        [SerializeField] private SteamAppIdData _appId;
        [SerializeField] private bool _preventApplicationQuitEditor;
    }
}
