/*
 * An asset holding a Steam app id, created from the Scriptables/Steamworks menu.
 */
using UnityEngine;

namespace SteamworksHelper
{
    [CreateAssetMenu(menuName = "Scriptables/Steamworks/" + nameof(AppId) + " Data")]
    public class SteamAppIdData : ScriptableObject
    {
        [SerializeField] private uint _appId;

        public uint AppId => _appId;
    }
}
