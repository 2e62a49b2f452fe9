/*
 * Holds a badge value in a reactive property that callers set directly.
 */
using UniRx;
using UnityEngine;

namespace Badges
{
    [CreateAssetMenu(menuName = "Scriptables/Badges/Badge Data")]
    public class SimpleBadgeData : BadgeWithEditableValueData
    {
        protected readonly ReactiveProperty<int> _property = new();

        public override IReadOnlyReactiveProperty<int> Property => _property;

        /// <summary>
        /// With forceNotify, subscribers hear the value even when it is unchanged; plain assignment
        /// notifies only on a change.
        /// </summary>
        public override void SetValue(int value, bool forceNotify = false)
        {
            if (forceNotify)
            {
                _property.SetValueAndForceNotify(value);
            }
            else
            {
                _property.Value = value;
            }
        }
    }
}
