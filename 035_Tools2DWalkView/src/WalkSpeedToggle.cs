/*
 * A toggle tied to one walk speed: it shows on while the global speed equals its serialized value.
 */
using UniRx;
using UnityEngine;

using UITools;


namespace Tools2D.Walk.View
{
    sealed class WalkSpeedToggle : ReactiveToggle
    {
        [SerializeField]      WalkOptions.Speed   _speed;


        public override IReadOnlyReactiveProperty<bool> EnableProperty =>
            WalkOptions.Instance.WalkSpeed.Property
                .Select(speed => speed == (int)_speed)
                .ToReactiveProperty();

        protected override void SetEnabled(bool isEnabled)
        {
            // Turning this toggle off leaves the speed unchanged; only turning a toggle on writes
            // a new value.
            if (isEnabled) WalkOptions.Instance.WalkSpeed.Value = (int)_speed;
        }
    }
}
