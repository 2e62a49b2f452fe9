/*
 * Trigger component that writes a fixed value into an editable badge asset whenever it is
 * triggered, and always reports that it has an effect.
 */
using Tools;
using UnityEngine;

namespace Badges
{
    internal sealed class BadgeValueSetter : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private BadgeWithEditableValueData _badge;
        [SerializeField]
        private int _value = 1;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            _badge.SetValue(_value);
        }
    }
}
