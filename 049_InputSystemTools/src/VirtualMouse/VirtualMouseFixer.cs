/*
 * Adjusts the sibling VirtualMouseInput. In Awake it forces the software cursor on WebGL and
 * scales cursorSpeed by screen size. Each Update it cancels the parent canvas scale on this
 * transform. It also moves the player to the Gamepad control scheme when the gamepad reported
 * input more recently than the keyboard.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Tools;
using UnityEngine.InputSystem.UI;

namespace InputSystemTools.VirtualMouse
{
    /// <summary>
    /// This script serves as a workaround for several issues with InputSystemUIInputModule:
    /// 1. missing support for CursorLockMode.Locked on WebGL
    /// https://forum.unity.com/threads/make-hide-cursor-work-with-virtualmouseinput-on-webgl.1324990/#post-8393161
    ///
    /// 2. issue with scale CanvasService create problem with VirtualMouse speed
    /// https://issuetracker.unity3d.com/issues/virtualmouseinput-component-moves-the-virtual-mouse-device-relative-to-a-canvas-scaler-if-the-component-is-a-child-object-of-the-ui-canvas
    /// </summary>
    [RequireComponent(typeof(VirtualMouseInput))]
    internal sealed class VirtualMouseFixer : MonoBehaviour
    {
        [SerializeField]
        private bool _allowSpeedFix = true;

        [Header("Auto Switch")]
        [SerializeField]
        private PlayerInputVariable _playerInputVariable;

        [SerializeField]
        private float _gamepadSwitchDeadzone = 0.1f;
        
        /// <summary>
        /// Resolution at which cursorSpeed is used unchanged.
        /// </summary>
        private static readonly Vector2 ReferenceScreenSize = new(1920, 1080);

        private Canvas _canvas;
        private VirtualMouseInput _virtualMouse;

        private void Awake()
        {
            _virtualMouse = GetComponent<VirtualMouseInput>();
            _canvas = GetComponentInParent<Canvas>();
            
            FixWebGLCursorMode();
            FixCursorSpeed();
        }

        private void FixWebGLCursorMode()
        {
            if (Utils.IsWebGL())
            {
                _virtualMouse.cursorMode = VirtualMouseInput.CursorMode.SoftwareCursor;
            }
        }

        private void FixCursorSpeed()
        {
            if (!_allowSpeedFix)
            {
                return;
            }
            
            var widthRatio = Screen.width / ReferenceScreenSize.x;
            var heightRatio = Screen.height / ReferenceScreenSize.y;
            // The larger ratio wins and the result is truncated. At 1280×1024 the ratios are 0.67
            // and 0.95, so a speed of 400 becomes 379; at 3840×2160 it doubles to 800.
            var scaleFactor = Mathf.Max(widthRatio, heightRatio);
            var speed = (int)(_virtualMouse.cursorSpeed * scaleFactor);
            _virtualMouse.cursorSpeed = speed;
        }

        private void Update()
        {
            FixScaleIssue();
            CheckAndSwitchToGamepad();
        }

        private void FixScaleIssue()
        {
            if (_canvas == null)
            {
                return;
            }

            var scaleX = _canvas.transform.localScale.x;
            // Applies the inverse of the canvas X scale to both axes, so a canvas scale of 0.5
            // gives this object a scale of 2.
            transform.localScale = new Vector3(1 / scaleX, 1 / scaleX, 1);
        }

        private void CheckAndSwitchToGamepad()
        {
            if (_playerInputVariable.Value == null)
            {
                return;
            }
            if (Gamepad.current == null)
            {
                return;
            }

            var gamepadLastUpdateTime = Gamepad.current.lastUpdateTime;
            // With no keyboard, its time counts as 0, so any gamepad update wins.
            var keyboardLastUpdateTime = Keyboard.current?.lastUpdateTime ?? 0;
     
            // The gamepad must be ahead by more than the deadzone. With a deadzone of 0.1 and the
            // keyboard at 10.0, a gamepad at 10.05 does not switch but one at 10.2 does. The
            // scheme check stops it switching again every frame.
            if (gamepadLastUpdateTime > keyboardLastUpdateTime + _gamepadSwitchDeadzone && 
                _playerInputVariable.Value.currentControlScheme != "Gamepad")
            {
                _playerInputVariable.Value.SwitchCurrentControlScheme("Gamepad", Gamepad.current);
            }
        }
    }
}
