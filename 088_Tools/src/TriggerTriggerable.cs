/*
 * Triggerable that forwards Trigger to one referenced component. When that component is unset or
 * does not implement ITriggerable, it does nothing and reports no effect.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class TriggerTriggerable : MonoBehaviour, ITriggerable
    {
        [SerializeField, Tooltip("Should inherits ITriggerable or will do nothing.")]
        private MonoBehaviour _triggerable;

        public bool HasNoEffect()
        {
            return _triggerable is not ITriggerable;
        }

        public void Trigger(GameObject source)
        {
            if (_triggerable is ITriggerable triggerTyped)
                triggerTyped.Trigger(source);
        }
    }
}
