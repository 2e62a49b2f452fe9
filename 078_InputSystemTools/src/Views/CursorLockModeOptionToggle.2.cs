/*
 * Options toggle for one cursor lock mode. It is on when the stored CursorLockedStatus equals this
 * toggle's serialized CursorLock value, compared as an int.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace InputSystemTools.Views
{
    internal sealed class CursorLockModeOptionToggle : ReactiveToggle
    {
        [SerializeField] private InputOptions.CursorLock _lock;

        public override IReadOnlyReactiveProperty<bool> EnableProperty
        {
            get
            {
                return InputOptions.Instance.CursorLockedStatus.Property
                .Select(speed => speed == (int)_lock)
                .ToReactiveProperty();
            }
        }

        protected override void SetEnabled(bool isEnabled)
        {
            // Only switching on writes the status; switching off leaves it unchanged. With one
            // toggle per mode, the status therefore changes only when another mode's toggle is
            // turned on.
            if(isEnabled)
            {
                InputOptions.Instance.CursorLockedStatus.Value = (int)_lock;
            }
        }
    }
}
