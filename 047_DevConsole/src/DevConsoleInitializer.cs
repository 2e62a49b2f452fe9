/*
 * Calls DevConsoleManager.Init on Start, which only reaches the singleton instance.
 */
using Tools;
using UnityEngine;

namespace DevConsole
{
    public class DevConsoleInitializer: MonoBehaviour
    {
        void Start()
        {
            DevConsoleManager.Instance.Init();
        }
    }
}
