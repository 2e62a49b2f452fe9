/*
 * Moves a joystick knob UI element to follow a direction vector, fed by a shared reactive Vector2
 * variable and by the move input action. Both routes call OnJoystickDirectionChanged, which writes
 * the anchored position directly. Cancelling the action snaps the knob back to its anchor.
 */
using MobileController.Runtime;
using System;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

namespace MobileController.View
{
    [RequireComponent(typeof(RectTransform))]
    public class JoystickView : MonoBehaviour
    {
        [SerializeField]
        private int _maxDistanceFromCenterInPx = 100;
        [SerializeField]
        private Vector2ReactiveVariable _direction;
        [SerializeField]
        private InputActionReference _moveAction;
        private RectTransform _rectTransform;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void Start()
        {
            // The value held at subscription time is skipped, so the knob keeps its scene position
            // until the variable next changes.
            _direction.Property
                .SkipLatestValueOnSubscribe()
                .Subscribe(OnJoystickDirectionChanged)
                .AddTo(gameObject);
        }

        private void OnEnable()
        {
            _moveAction.action.performed += OnMoveActionPerformed;
            _moveAction.action.canceled += OnMoveActionCanceled;
        }

        private void OnMoveActionCanceled(InputAction.CallbackContext obj)
        {
            // Zero maps to anchoredPosition (0, 0), which returns the knob to its anchor point.
            OnJoystickDirectionChanged(Vector2.zero);
        }

        private void OnDisable()
        {
            _moveAction.action.canceled -= OnMoveActionCanceled;
            _moveAction.action.performed -= OnMoveActionPerformed;
        }

        private void OnMoveActionPerformed(InputAction.CallbackContext obj)
        {
            Vector2 direction = obj.ReadValue<Vector2>();
            OnJoystickDirectionChanged(direction);
        }

        private void OnJoystickDirectionChanged(Vector2 direction)
        {
            // Convert joystick direction vector into an anchored position, scaled by _maxDistanceFromCenterInPx.
            Vector2 position = new Vector2(direction.x, direction.y) * _maxDistanceFromCenterInPx;
            // Nothing clamps the vector here. For example, (0.5, -1) with 100 px gives (50, -100),
            // and a longer vector would place the knob farther out than
            // _maxDistanceFromCenterInPx.
            _rectTransform.anchoredPosition = position;
        }
    }
}
