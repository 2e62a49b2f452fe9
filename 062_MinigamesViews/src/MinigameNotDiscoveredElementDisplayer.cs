/*
 * Keeps this object active only while the parent data container holds no minigame.
 */
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class MinigameNotDiscoveredElementDisplayer : MonoBehaviour
    {
        private void Start()
        {
            var container = GetComponentInParent<MinigameDataContainer>();
            container.Property.Subscribe(m => gameObject.SetActive(m == null)).AddTo(gameObject);
        }
    }
}
