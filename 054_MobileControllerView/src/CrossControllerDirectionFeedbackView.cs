/*
 * Lights up arrow objects on a cross pad to show which way movement points. Two sources feed the
 * same handler: a shared reactive direction variable, and a move input action whose performed and
 * canceled events are attached only while the component is enabled. Each input event overwrites
 * whatever the variable last showed, and the variable's next change overwrites it in turn.
 */
using System;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;

namespace MobileController.View
{
    public class CrossControllerDirectionFeedbackView : MonoBehaviour
    {
        /// <summary>
        /// Shared direction source; its changes drive the arrows for as long as this GameObject
        /// exists.
        /// </summary>
        [SerializeField] private Vector2ReactiveVariable _movementDirection = default;

        [SerializeField] private GameObject _left = default;
        [SerializeField] private GameObject _right = default;
        [SerializeField] private GameObject _up = default;
        [SerializeField] private GameObject _down = default;

        [SerializeField] private InputActionReference _moveAction;

        void Start()
        {
            // AddTo ties the subscription to this GameObject, so it is disposed on destroy and
            // keeps updating the arrows even while the component is disabled.
            _movementDirection.Property.Subscribe(OnDirectionChanged).AddTo(gameObject);
        }

        private void OnDirectionChanged(Vector2 direction)
        {
            // Each arrow is checked on its own against the same vector, so a diagonal input can
            // light more than one arrow.
            _left.SetActive(((AxialDirection.Left).HasSameDirection(direction)));
            _right.SetActive(((AxialDirection.Right).HasSameDirection(direction)));
            _up.SetActive(((AxialDirection.Up).HasSameDirection(direction)));
            _down.SetActive((AxialDirection.Down).HasSameDirection(direction));
        }

        private void OnEnable()
        {
            // Attaching here and detaching in OnDisable keeps each handler attached only once,
            // even across repeated enable and disable cycles.
            _moveAction.action.performed += OnMoveActionPerformed;
            _moveAction.action.canceled += OnMoveActionCanceled;
        }

        private void OnMoveActionCanceled(InputAction.CallbackContext obj)
        {
            // A released stick arrives as canceled rather than as a zero performed value, so zero
            // is sent by hand to clear the arrows.
            OnDirectionChanged(Vector2.zero);
        }

        private void OnDisable()
        {
            _moveAction.action.canceled -= OnMoveActionCanceled;
            _moveAction.action.performed -= OnMoveActionPerformed;
        }

        private void OnMoveActionPerformed(InputAction.CallbackContext obj)
        {
            var readValue = obj.ReadValue<Vector2>();
            OnDirectionChanged(readValue);
        }
    }
}
