/*
 * Keeps this GameObject alive across scene loads, from Awake onward.
 */
using UnityEngine;

namespace Tools
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            Object.DontDestroyOnLoad(gameObject);
        }
    }
}
