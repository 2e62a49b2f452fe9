/*
 * Triggerable that deactivates every GameObject in a configured array, in order, each time it is
 * fired. An empty array does nothing.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectsDisabler : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private GameObject[] _objects;

        public bool HasNoEffect() => false;

        public void Trigger(GameObject source)
        {
            Hide();
        }

        private void Hide()
        {
            foreach (var go in _objects)
            {
                go.SetActive(false);
            }
        }
    }
}
