/*
 * Acts as one toggle per cursor lock mode, radio-button style. It shows as on when the stored
 * CursorLockedStatus equals this toggle's _lock value, and turning it on writes that value.
 */
using UniRx;
using UnityEngine;

namespace InputSystemTools.Views
{
    internal sealed class CursorLockModeOptionToggle : UITools.ReactiveToggle
    {
        [SerializeField] private InputOptions.CursorLock _lock;

        /// <summary>
        /// Each read builds a new derived property that maps the stored int to whether it matches
        /// _lock.
        /// </summary>
        public override IReadOnlyReactiveProperty<bool> EnableProperty => InputOptions.Instance.CursorLockedStatus.Property
            .Select(speed => speed == (int)_lock)
            .ToReactiveProperty();

        protected override void SetEnabled(bool isEnabled)
        {
            // Turning off is ignored, so the status only changes when another mode's toggle is
            // turned on.
            if (isEnabled == false)
            {
                return;
            }
            
            InputOptions.Instance.CursorLockedStatus.Value = (int)_lock;
        }
    }
}
