/*
 * ReactiveToggle whose source is the nearest ReactiveBoolDataContainer among its parents. With
 * _isOnEqualTrue, on means true; otherwise the toggle shows and writes the inverse.
 */
using UniRx;

namespace UITools
{
    using Tools;
    using UnityEngine;

    public class ToggleRelatedToBoolReactiveData : ReactiveToggle
    {
        [SerializeField]
        private bool _isOnEqualTrue;

        private ReactiveBoolDataContainer _data;
        /// <summary>
        /// The inverted branch builds a new derived property on each read; the base reads it once
        /// in Awake.
        /// </summary>
        public override IReadOnlyReactiveProperty<bool> EnableProperty => _isOnEqualTrue 
            ? _data.Property 
            : _data.Property.Select(b => !b).ToReactiveProperty();

        protected override void SetEnabled(bool isEnabled)
        {
            // Inverts the written value to match the inverted display, so both directions agree.
            _data.SetValue(_isOnEqualTrue ? isEnabled : !isEnabled, false);
        }

        protected override void Awake()
        {
            _data = GetComponentInParent<ReactiveBoolDataContainer>();
            // _data must be found before base.Awake reads EnableProperty.
            base.Awake();
        }
    }
}
