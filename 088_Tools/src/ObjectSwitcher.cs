/*
 * Triggerable that deactivates the 'before' object and then activates the 'after' object. If both
 * fields name the same object, it ends up active.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectSwitcher : MonoBehaviour, ITriggerable
    {
        [SerializeField, Tooltip("Disable")]
        private GameObject _before;

        [SerializeField, Tooltip("Enable")]
        private GameObject _after;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            _before.SetActive(false);
            _after.SetActive(true);
        }
    }
}
