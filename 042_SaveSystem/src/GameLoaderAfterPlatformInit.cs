/*
 * Component that asks the SaveManager singleton to load the game from its Start callback.
 */
using Tools;
using UnityEngine;

namespace SaveSystem
{
    public class GameLoaderAfterPlatformInit : MonoBehaviour
    {
        private void Start()
        {
            Singleton<SaveManager>.Instance.Load();
        }
    }
}
