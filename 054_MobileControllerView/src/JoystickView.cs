/*
 * Moves an on-screen joystick knob to mirror the movement direction. The knob is placed by setting
 * its anchored position to the direction scaled by a pixel radius. It takes that direction from a
 * shared reactive variable and from the performed and canceled events of a move input action, and
 * the later of the two wins.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;
using Tools;

namespace MobileController.View
{
    [RequireComponent(typeof(RectTransform))]
    public class JoystickView : MonoBehaviour
    {
        /// <summary>
        /// Pixels of knob travel for a direction of length one.
        /// </summary>
        [SerializeField] private int _maxDistanceFromCenterInPx = 100;
        [SerializeField] private Vector2ReactiveVariable _direction = default;

        [SerializeField] private InputActionReference _moveAction;

        private RectTransform _rectTransform;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        void Start()
        {
            // The current value is skipped, so the knob keeps its scene position until the first
            // change.
            _direction.Property.SkipLatestValueOnSubscribe().Subscribe(OnJoystickDirectionChanged).AddTo(gameObject);
        }

        private void OnEnable()
        {
            _moveAction.action.performed += OnMoveActionPerformed;
            _moveAction.action.canceled += OnMoveActionCanceled;
        }

        private void OnMoveActionCanceled(InputAction.CallbackContext obj)
        {
            // Cancel returns the knob to its anchor.
            OnJoystickDirectionChanged(Vector2.zero);
        }

        private void OnDisable()
        {
            _moveAction.action.canceled -= OnMoveActionCanceled;
            _moveAction.action.performed -= OnMoveActionPerformed;
        }

        private void OnMoveActionPerformed(InputAction.CallbackContext obj)
        {
            var readValue = obj.ReadValue<Vector2>();
            OnJoystickDirectionChanged(readValue);
        }

        private void OnJoystickDirectionChanged(Vector2 direction)
        {
            // Inputs of (0.5, -1) with a radius of 100 give an offset of (50, -100). No clamping
            // is done, so the knob stays inside the radius only while each component stays within
            // -1 to 1.
            var parcialMove = new Vector2(direction.x, direction.y) * _maxDistanceFromCenterInPx;
            _rectTransform.anchoredPosition = parcialMove;
        }
    }
}
