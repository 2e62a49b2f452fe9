/*
 * Triggerable that enables one configured Behaviour each time it is fired, and keeps the
 * interface's empty Cancel.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class ComponentEnabler : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private Behaviour _component;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            _component.enabled = true;
        }
    }
}
