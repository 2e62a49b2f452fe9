/*
 * Calls Load on the SaveManager singleton once, when this component's Start runs.
 */
using Tools;
using UnityEngine;

namespace SaveSystem
{
    public class GameLoaderOnStart : MonoBehaviour
    {
        private void Start()
        {
            Singleton<SaveManager>.Instance.Load();
        }
    }
}
