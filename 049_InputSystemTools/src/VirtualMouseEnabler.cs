/*
 * Controls when the virtual mouse and its cursor Image are shown. The first movement on the move
 * action enables the virtual mouse device. After that, stick movement or moving the pointer past
 * _mouseMoveThreshold shows the cursor. It is hidden by inactivity beyond _inactivityTimeout or by
 * the move action becoming disabled, and _showCursorEvent can show or hide it. _isHidden,
 * _lastInputTime and _lastMousePosition are shared between Update and the action callback.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

namespace InputSystemTools
{
    [RequireComponent(typeof(VirtualMouseInput))]
    public class VirtualMouseEnabler : MonoBehaviour
    {
        [SerializeField]
        private float _inactivityTimeout = 5f;

        [SerializeField]
        private float _mouseMoveThreshold = 2f;

        [SerializeField]
        private InputActionReference _moveVirtualMouseAction;

        [SerializeField]
        private InputActionReference _virtualMouseClickAction;

        [SerializeField]
        private InputActionAsset _virtualMouseActions;

        [SerializeField]
        private Optional<BoolEventVariable> _showCursorEvent;

        [SerializeField]
        private Image _cursor;

        [SerializeField]
        private RuntimePlatform[] _forceHideSystemCursorOnPlatforms;

        private VirtualMouseInput _virtualMouse;
        private bool _mouseEnabled;
        /// <summary>
        /// Time.time of the last input or automatic visibility change; CheckInactivity measures the
        /// timeout from here.
        /// </summary>
        private float _lastInputTime;
        private bool _isHidden;
        /// <summary>
        /// Baseline for the pointer-movement check, updated on stick input and whenever movement
        /// shows the cursor again.
        /// </summary>
        private Vector3 _lastMousePosition;
        /// <summary>
        /// Move action state from the previous frame, used to catch the moment it becomes disabled.
        /// </summary>
        private bool _moveActionWasEnabled;

        private bool _shouldHideSystemCursorOnPlatform;

        private void Awake()
        {
            _shouldHideSystemCursorOnPlatform = _forceHideSystemCursorOnPlatforms.Contains(Application.platform);
            _virtualMouse = GetComponent<VirtualMouseInput>();
            _lastMousePosition = InputUtils.GetMouseUIPosition(false);
        }

        private void Start()
        {
            _virtualMouseActions.Enable();
            Init();

            // On WebGL the cursor starts hidden until input shows it.
            if (Utils.IsWebGL())
            {
                Show(false);
            }

            if (_shouldHideSystemCursorOnPlatform)
            {
                Cursor.visible = false;
            }
        }

        private void Update()
        {
            CheckInactivity();
            
            // Hides once, on the frame the move action turns from enabled to disabled.
            if (_moveActionWasEnabled && !_moveVirtualMouseAction.action.enabled && !_isHidden)
            {
                Show(false);
                _lastInputTime = Time.time;
            }
            
            var mousePosition = InputUtils.GetMouseUIPosition(true);
            // Only applies while hidden: with a threshold of 2, a move of 3 units shows the cursor
            // and a move of 1 does not.
            if (Vector3.Distance(mousePosition, _lastMousePosition) >= _mouseMoveThreshold && _isHidden)
            {
                Show();
                _lastInputTime = Time.time;
                _lastMousePosition = mousePosition;
            }

            _moveActionWasEnabled = _moveVirtualMouseAction.action.enabled;
        }

        private void OnDestroy()
        {
            _virtualMouseActions.Disable();
            _moveVirtualMouseAction.action.performed -= OnVirtualMouseInput;
        }

        private void Init()
        {
            _moveVirtualMouseAction.action.performed += OnVirtualMouseInput;

            if (_showCursorEvent.Enabled)
            {
                _showCursorEvent.Value.Event.Subscribe(Show).AddTo(this);
            }
        }

        private void CheckInactivity()
        {
            if (!InputOptions.Instance.HideCursorAfterInactivity.Value)
            {
                return;
            }
            
            // With a timeout of 5 and the last input at 10, the cursor hides once Time.time passes
            // 15. The _isHidden check stops this from repeating.
            if (Time.time - _lastInputTime > _inactivityTimeout && !_isHidden)
            {
                Show(false);
                _lastInputTime = Time.time;
            }
        }

        // This function only handles for virtual mouse movement now.
        private void OnVirtualMouseInput(InputAction.CallbackContext context)
        {
            // Filters small stick values: a squared length over 0.01 means a length over 0.1, so
            // (0.05, 0.05) is ignored.
            if (context.ReadValue<Vector2>().sqrMagnitude > 0.01f)
            {
                _lastInputTime = Time.time;
                _lastMousePosition = InputUtils.GetMouseUIPosition(false);
                // The first qualifying movement enables the device, which also shows the cursor;
                // later movements only show it again.
                if (!_mouseEnabled)
                {
                    EnableVirtualMouse();
                }
                else if (_isHidden)
                {
                    Show();
                }
            }
        }

        private void EnableVirtualMouse(bool enable = true)
        {
            if (enable)
            {
                if (_virtualMouse.virtualMouse != null)
                {
                    InputSystem.EnableDevice(_virtualMouse.virtualMouse);
                }
            }
            else
            {
                // Disabling first checks that the device is still present, and _mouseEnabled and
                // visibility are updated either way.
                if (InputUtils.HasDevice(_virtualMouse.virtualMouse))
                {
                    InputSystem.DisableDevice(_virtualMouse.virtualMouse);
                }
            }

            _mouseEnabled = enable;
            Show(enable);
        }

        private void Show(bool show = true)
        {
            // On Android and the listed platforms, Cursor.visible is left alone, so the hiding
            // done in Start holds.
            if (!CannotSetCursorOnPlatform())
            {
                Cursor.visible = show;
            }

            _isHidden = !show;
            _cursor.enabled = show;

            // On WebGL the Image stays off unless a gamepad is enabled, while _isHidden still
            // records the cursor as shown.
            if (show && Utils.IsWebGL() && !InputUtils.IsGamepadEnabled())
            {
                _cursor.enabled = false;
            }
        }

        private bool CannotSetCursorOnPlatform()
        {
            return Utils.IsAndroid() || _shouldHideSystemCursorOnPlatform;
        }
    }
}
