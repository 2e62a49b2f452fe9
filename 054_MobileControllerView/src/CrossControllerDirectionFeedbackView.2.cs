/*
 * Lights up one arrow object per axial direction to show the current movement direction, fed by
 * two sources: a shared reactive Vector2 variable and the move input action. Both paths end in
 * OnDirectionChanged, so whichever source reports last decides which arrows are visible. A
 * cancelled action resets the display as if the direction were zero.
 */
using MobileController.Runtime;
using System;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace MobileController.View
{
    public class CrossControllerDirectionFeedbackView : MonoBehaviour
    {
        [SerializeField]
        private Vector2ReactiveVariable _movementDirection;
        [SerializeField]
        private GameObject _left;
        [SerializeField]
        private GameObject _right;
        [SerializeField]
        private GameObject _up;
        [SerializeField]
        private GameObject _down;
        [SerializeField]
        private InputActionReference _moveAction;

        private void Start()
        {
            // AddTo ties the subscription's lifetime to this GameObject, so it is disposed when
            // the object is destroyed rather than when it is disabled.
            _movementDirection.Property
                .Subscribe(OnDirectionChanged)
                .AddTo(gameObject);
        }

        private void OnDirectionChanged(Vector2 direction)
        {
            // Each arrow is toggled independently by its own AxialDirection test, so the visible
            // set depends only on the latest vector and not on earlier ones.
            _left.SetActive(AxialDirection.Left.HasSameDirection(direction));
            _right.SetActive(AxialDirection.Right.HasSameDirection(direction));
            _up.SetActive(AxialDirection.Up.HasSameDirection(direction));
            _down.SetActive(AxialDirection.Down.HasSameDirection(direction));
        }

        private void OnEnable()
        {
            _moveAction.action.performed += OnMoveActionPerformed;
            _moveAction.action.canceled += OnMoveActionCanceled;
        }

        private void OnMoveActionCanceled(InputAction.CallbackContext obj)
        {
            OnDirectionChanged(Vector2.zero);
        }

        private void OnDisable()
        {
            // Removing the handlers mirrors OnEnable, so re-enabling the component does not
            // register them twice.
            _moveAction.action.canceled -= OnMoveActionCanceled;
            _moveAction.action.performed -= OnMoveActionPerformed;
        }

        private void OnMoveActionPerformed(InputAction.CallbackContext obj)
        {
            Vector2 direction = obj.ReadValue<Vector2>();
            OnDirectionChanged(direction);
        }
    }
}
