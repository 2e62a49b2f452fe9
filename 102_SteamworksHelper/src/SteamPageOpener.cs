/*
 * Trigger opens the app's Steam page, and HasNoEffect reports true when the app data has no Steam
 * id.
 */
using Tools;
using UnityEngine;

namespace SteamworksHelper
{
    internal sealed class SteamPageOpener : MonoBehaviour, ITriggerable
    {
        [SerializeField] private GameAppData _appData;

        public bool HasNoEffect() => _appData.GetSteamId().IsNullOrEmpty();

        public void Trigger(GameObject source)
        {
            _appData.OpenSteamPage();
        }
    }
}
