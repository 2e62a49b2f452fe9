/*
 * Editable badge backed by a single reactive integer. SetValue either assigns normally or forces a
 * notification even when the value is unchanged.
 */
using UniRx;
using UnityEngine;

namespace Badges
{
    [CreateAssetMenu(menuName = "Scriptables/Badges/Badge Data")]
    public class SimpleBadgeData : BadgeWithEditableValueData
    {
        /// <summary>
        /// Protected, so subclasses can write to it directly.
        /// </summary>
        protected readonly ReactiveProperty<int> _property = new();
        public override IReadOnlyReactiveProperty<int> Property => _property;

        public override void SetValue(int value, bool forceNotify = false)
        {
            if(forceNotify)
                _property.SetValueAndForceNotify(value);
            else
                _property.Value = value;
        }
    }
}
