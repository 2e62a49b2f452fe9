/*
 * Loads the saved game through the save manager when the scene starts.
 */
using SaveSystem;
using Tools;
using UnityEngine;

internal class CustomGameLoader : MonoBehaviour
{
    private void Start()
    {
        Singleton<SaveManager>.Instance.Load();
    }
}
