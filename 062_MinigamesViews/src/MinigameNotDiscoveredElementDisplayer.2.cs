/*
 * Keeps this GameObject active only while the parent data container holds no minigame.
 */
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class MinigameNotDiscoveredElementDisplayer : MonoBehaviour
    {
        void Start()
        {
            GetComponentInParent<MinigameDataContainer>()
                .Property.Subscribe( m => gameObject.SetActive( m == null ))
                .AddTo(gameObject);
        }
    }
}
