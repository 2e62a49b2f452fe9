/*
 * Turns a confirm input action into a click on the attached Button, acting as a default confirm
 * when the UI navigator has no selected element. The component listens to the action's performed
 * event only while the button is interactable, tracking interactable changes with a two-frame
 * delay. Each event passes filters for device, on-screen keyboard, active input field, performed
 * phase and clickability before onClick is invoked, optionally after a delay.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UITools;

namespace InputSystemTools.Views
{
    [RequireComponent(typeof(Button))]
    internal sealed class NavigatorDefaultConfirmButton : MonoBehaviour
    {
        /// <summary>
        /// When true, events from any non-keyboard device are ignored.
        /// </summary>
        [SerializeField] private bool _onlyForKeyboardInput = true;
        [SerializeField] private InputActionReference _navigatorConfirmAction;
        [SerializeField] private bool _allowEvenIfInputFieldIsActive;
        /// <summary>
        /// Zero or less clicks immediately; a positive value delays the click by that many seconds.
        /// </summary>
        [SerializeField] private float _delaySecBeforeAction;

        private Button _button;
        private readonly SerialDisposable _subscriptionDisposable = new SerialDisposable();

        public InputActionReference ActionRef => _navigatorConfirmAction;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _subscriptionDisposable.AddTo(gameObject);
        }

        private void Start()
        {
            // The action is enabled here and not disabled by this component.
            _navigatorConfirmAction.action.Enable();
        }

        private void TriggerButtonAction(InputAction.CallbackContext context)
        {
            // While the navigator is active and has a selection, confirm belongs to that
            // selection, not to this button.
            if (UINavigator.Instance.IsEnabled && UINavigator.Instance.HasSelectedElement)
            {
                return;
            }

            bool isKeyboardInput = context.control.device is Keyboard;
            if (_onlyForKeyboardInput && !isKeyboardInput)
            {
                return;
            }

            if (InputUtils.IsOnScreenKeyboardActive())
            {
                return;
            }
            
            // Gamepad input passes this check even when an input field is active.
            if (InputUtils.IsInputFieldActive() && !_allowEvenIfInputFieldIsActive && context.control.device is not Gamepad)
            {
                return;
            }

            if (!context.performed)
            {
                return;
            }

            if (_button.IsClickableAndInteractable() == false)
            {
                return;
            }

            if (_delaySecBeforeAction > 0f)
            {
                Observable.Timer(TimeSpan.FromSeconds(_delaySecBeforeAction))
                    .Subscribe(_ => Trigger());
            }
            else
            {
                Trigger();
            }
        }

        private void Trigger()
        {
            _button.onClick?.Invoke();
        }

        private void OnEnable()
        {
            // Removing a handler that is not registered is harmless; this makes sure a later +=
            // cannot leave it attached twice.
            _navigatorConfirmAction.action.performed -= TriggerButtonAction;
            
            // ObserveEveryValueChanged emits the current interactable state and then each change.
            // DelayFrame(2) shifts each emission by two frames, so listening starts two frames
            // after enable.
            _subscriptionDisposable.Disposable = _button.ObserveEveryValueChanged(b => b.interactable)
                .DelayFrame(2)
                .Subscribe(ListenForPerfomEvent);
        }

        private void ListenForPerfomEvent(bool listen)
        {
            // The state is re-checked because interactable may have changed during the two-frame
            // delay.
            if (listen && _button.interactable)
            {
                _navigatorConfirmAction.action.performed += TriggerButtonAction;
            }
            else
            {
                _navigatorConfirmAction.action.performed -= TriggerButtonAction;
            }
        }

        private void OnDisable()
        {
            _subscriptionDisposable.Disposable?.Dispose();
            _navigatorConfirmAction.action.performed -= TriggerButtonAction;
        }
    }
}
