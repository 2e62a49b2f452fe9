/*
 * Triggerable that forwards Trigger, in array order, to each referenced component that implements
 * ITriggerable, skipping the rest.
 */
using System.Linq;
using UnityEngine;

namespace Tools
{
    internal sealed class TriggerTriggerables : MonoBehaviour, ITriggerable
    {
        [SerializeField, Tooltip("Should inherits ITriggerable or will do nothing.")]
#pragma warning disable IDE0044
        private MonoBehaviour[] _triggerables;
#pragma warning restore IDE0044

        public bool HasNoEffect()
        {
            // True only when no entry implements ITriggerable. This includes an empty array, since
            // All over nothing is true.
            return _triggerables.All(t => t is not ITriggerable);
        }

        public void Trigger(GameObject source)
        {
            foreach (var triggerable in _triggerables)
            {
                if (triggerable is ITriggerable triggerTyped)
                    triggerTyped.Trigger(source);
            }
        }
    }
}
