/*
 * Triggerable that instantiates a configured prefab as a child of this object's transform each
 * time it is fired.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class PrefabInstantier : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private GameObject _prefab;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            Instantiate(_prefab, transform);
        }
    }
}
