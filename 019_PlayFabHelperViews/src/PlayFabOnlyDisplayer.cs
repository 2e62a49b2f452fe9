/*
 * Component with an empty Awake that has no behaviour of its own.
 */
using UnityEngine;

namespace PlayFabHelper.Views
{
    public class PlayFabOnlyDisplayer : MonoBehaviour
    {
        private void Awake()
        {
            
        }
    }
}
