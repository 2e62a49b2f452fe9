/*
 * Loads the game save through the SaveManager singleton when the component starts.
 */
using Tools;
using UnityEngine;

namespace SteamworksHelper
{
    internal class GameLoaderAfterSteamInit : MonoBehaviour
    {
        private void Start()
        {
            Singleton<SaveSystem.SaveManager>.Instance.Load();
        }
    }
}
