/*
 * Runs every ITriggerable found at Awake, taken from this object or from its parent. Subclasses
 * decide when to call Trigger, Cancel and HasNoEffect.
 */
using System.Linq;
using UnityEngine;

namespace Tools
{
    public abstract class BaseTrigger : MonoBehaviour
    {
        [SerializeField] private bool _triggerableIsInParent;
        [SerializeField] private bool _forceTriggerEvenIfDisabled;

        private ITriggerable[] _triggerables;

        protected virtual void Awake()
        {
            // When _triggerableIsInParent is set, this object must have a parent at Awake, or
            // transform.parent is null here.
            _triggerables = _triggerableIsInParent ? transform.parent.GetComponents<ITriggerable>() : GetComponents<ITriggerable>();
        }


        protected void Trigger(GameObject source = null)
        {
            if (!IsElligibleToTrigger())
            {
                return;
            }

            _triggerables.ForEach(t => t.Trigger(source));
        }

        private bool IsElligibleToTrigger()
        {
            // The force flag bypasses both checks. Otherwise the object must be active in the
            // hierarchy and this component enabled.
            return _forceTriggerEvenIfDisabled || gameObject.activeInHierarchy && enabled;
        }

        protected void Cancel()
        {
            _triggerables.ForEach(t => t.Cancel());
        }


        protected bool HasNoEffect()
        {
            // True when no triggerables were found, since All over an empty array is true.
            return _triggerables.All(t => t.HasNoEffect());
        }
    }
}
