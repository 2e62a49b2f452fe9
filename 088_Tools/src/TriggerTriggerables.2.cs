/*
 * Forwards a trigger, with its source, to each listed component that implements ITriggerable.
 * Other components are skipped.
 */
using System;
using UnityEngine;

namespace Tools
{
    internal sealed class TriggerTriggerables : MonoBehaviour, ITriggerable
    {
        [SerializeField, Tooltip("Should inherits ITriggerable or will do nothing.")] private MonoBehaviour[] _triggerables;

        public bool HasNoEffect()
        {
            // Reports no effect when no listed component implements ITriggerable, including when
            // the list is empty.
            return Array.TrueForAll(_triggerables, t => t is not ITriggerable);
        }

        public void Trigger(GameObject source)
        {
            foreach (var t in _triggerables)
            {
                if (t is ITriggerable trigger)
                {
                    trigger.Trigger(source);
                }
            }
        }
    }
}
