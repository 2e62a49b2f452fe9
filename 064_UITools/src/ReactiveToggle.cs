/*
 * Two-way binding between a sibling Toggle and a bool reactive property from a subclass. Property
 * changes set isOn, and toggle changes go to SetEnabled, which the subclass uses to write the
 * source. TriggerAction runs the toggle's listeners with the flipped value, as a click would.
 */
namespace UITools
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Toggle))]
    public abstract class ReactiveToggle : MonoBehaviour
    {
        private Toggle _toggle;

        public abstract IReadOnlyReactiveProperty<bool> EnableProperty { get; }

        protected abstract void SetEnabled(bool isEnabled);

        public bool IsInteractable()
        {
            return _toggle.IsInteractable();
        }

        protected virtual void Awake()
        {
            _toggle = GetComponent<Toggle>();

            // The property is subscribed before the toggle listener, so if it emits its current
            // value now, syncing isOn does not write back through SetEnabled.
            EnableProperty.Subscribe(OnEnabledChanged).AddTo(gameObject);
            _toggle.onValueChanged.AsObservable().Subscribe(SetEnabled).AddTo(gameObject);
        }

        public void TriggerAction()
        {
            // Only the listeners are invoked and isOn is left as is; the toggle changes when
            // SetEnabled's write returns through EnableProperty.
            _toggle.onValueChanged?.Invoke(!_toggle.isOn);
        }

        private void OnEnabledChanged(bool isEnabled)
        {
            // Setting isOn fires onValueChanged and so SetEnabled; the guard skips this when the
            // toggle already matches.
            if (_toggle.isOn != isEnabled)
            {
                _toggle.isOn = isEnabled;
            }
        }
    }
}
