/*
 * Lets an Input System action click a UI Button. On enable it waits two frames, then subscribes to
 * the action's performed event. Each callback is dropped if the on-screen keyboard is up, an input
 * field blocks it, the phase isn't performed, or the button isn't clickable; otherwise onClick
 * fires, optionally after a delay. Disabling unsubscribes.
 */
using System;
using InputSystemTools;
using InputSystemTools.Views;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace InputSystemTools.Views {
    [RequireComponent(typeof(Button))]
    public class ButtonControlMapper : MonoBehaviour, IControlMapper {

        [SerializeField]
        InputActionReference _action;

        [SerializeField]
        bool _allowEvenIfInputFieldIsActive;

        [SerializeField]
        float _delaySecBeforeAction;

        Button _button;

        public InputActionReference ActionRef => _action;

        void Awake() {
            _button = GetComponent<Button>();
        }

        void Start() {
            _action.action.Enable();
        }

        void TriggerButtonAction(InputAction.CallbackContext context) {
            if (InputUtils.IsOnScreenKeyboardActive()) return;

            bool isUsingGamepad = context.control.device is Gamepad;

            // Gamepad input passes even while an input field is active; other devices are ignored
            // then unless _allowEvenIfInputFieldIsActive is set.
            bool shouldIgnore = InputUtils.IsInputFieldActive() && !_allowEvenIfInputFieldIsActive && !isUsingGamepad;
            if (shouldIgnore) return;
            if (context.performed == false) return;
            if (_button.IsClickableAndInteractable() == false) return;

            // For example, 0.5 invokes onClick half a second after the action, while zero or a
            // negative value invokes it at once.
            if (_delaySecBeforeAction > 0) {
                Observable.Timer(TimeSpan.FromSeconds(_delaySecBeforeAction))
                          .Subscribe(_ => Trigger());
            } else {
                Trigger();
            }
        }

        void Trigger() {
            _button.onClick?.Invoke();
        }

        void OnEnable() {
            DelaySubscription();
        }

        void DelaySubscription() {
            // Delay the subscription by a couple frames to prevent the action from being consumed by the same input that
            // triggered opening the menu.
            Observable.TimerFrame(2)
                      .Take(1)
                      .Subscribe(_ => ListenForPerfomEvent())
                      .AddTo(gameObject);
        }

        void ListenForPerfomEvent() {
            // The object may be deactivated during the two-frame wait; without this check the
            // handler would be added after OnDisable ran and never removed.
            if (gameObject.activeInHierarchy == false) return;

            _action.action.performed += TriggerButtonAction;
        }

        void OnDisable() {
            _action.action.performed -= TriggerButtonAction;
        }
    }
}
