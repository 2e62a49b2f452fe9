/*
 * Badge base whose count can be set from outside; a serialized flag decides whether the per-key
 * visibility option applies.
 */
using UnityEngine;

namespace Badges
{
    public abstract class BadgeWithEditableValueData : BadgeData
    {
        [SerializeField]
        private bool _hasVisibilityOption = true;

        public abstract void SetValue(int value, bool forceNotify = false);
        protected override bool HasVisibilityOption => _hasVisibilityOption;
    }
}
