/*
 * Base trigger component that gathers every ITriggerable on its own GameObject, or on its parent,
 * once in Awake, then lets subclasses fire, cancel or query them as one group. Firing is skipped
 * while the object is inactive in the hierarchy or this component is disabled, unless the force
 * flag is set. Cancelling and querying skip that check.
 */
using System.Linq;
using UnityEngine;

namespace Tools
{
    public abstract class BaseTrigger : MonoBehaviour
    {
        [SerializeField]
        private bool _triggerableIsInParent;

#pragma warning disable IDE0044
        [SerializeField]
#pragma warning restore IDE0044
        private bool _forceTriggerEvenIfDisabled;

        ITriggerable[] _triggerables;

        protected virtual void Awake()
        {
            _triggerables = _triggerableIsInParent ? transform.parent.GetComponents<ITriggerable>() : GetComponents<ITriggerable>();
        }

        protected void Trigger(GameObject source = null)
        {
            if (!IsElligibleToTrigger()) return;

            _triggerables.ForEach(t => t.Trigger(source));
        }

        bool IsElligibleToTrigger()
        {
            return _forceTriggerEvenIfDisabled || (gameObject.activeInHierarchy && enabled);
        }

        protected void Cancel()
        {
            _triggerables.ForEach(t => t.Cancel());
        }

        protected bool HasNoEffect()
        {
            // LINQ All returns true for an empty array, so a trigger with no triggerables reports
            // no effect.
            return _triggerables.All(t => t.HasNoEffect());
        }
    }
}
