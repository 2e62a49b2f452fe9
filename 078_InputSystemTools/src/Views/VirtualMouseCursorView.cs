/*
 * Draws an on-screen cursor image that follows a virtual mouse found on a parent object, showing
 * it only when a software-drawn cursor is needed and otherwise hiding it by setting its canvas
 * group alpha to zero. Each LateUpdate decides visibility and copies the virtual mouse position.
 * Cursor scale tracks a shared option and is applied to the scale captured in Awake. When both a
 * clicked sprite and a click action are set, the sprite swaps while the action is pressed.
 */
using System;

using InputSystemTools.VirtualMouse;

using Tools;

using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

using UniRx;

namespace InputSystemTools.Views
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(CanvasGroup))]
    internal sealed class VirtualMouseCursorView : MonoBehaviour
    {
        [SerializeField]
        private Sprite _cursorSprite;

        [SerializeField]
        [Header("Optional")]
        private Sprite _cursorClickedSprite;

        [SerializeField]
        private InputActionReference _clickAction;

        private Image _image;
        private VirtualMouseInput _virtualMouseInput;
        private Vector3 _previousPosition;

        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Captured once in Awake, so every ApplyScale multiplies from the original scale instead
        /// of compounding on earlier calls.
        /// </summary>
        private Vector3 _baseScale;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _virtualMouseInput = GetComponentInParent<VirtualMouseInput>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _baseScale = transform.localScale;
        }

        private void Start()
        {
            // AddTo ties the subscription to the GameObject, ending it when the object is
            // destroyed.
            VirtualMouseOptions.Instance.CursorScaleSize.Property
                .Subscribe(ApplyScale)
                .AddTo(gameObject);
        }

        /// <summary>
        /// Z stays unscaled because the cursor is flat; base (1,1,1) with scale 2 gives (2,2,1).
        /// </summary>
        private void ApplyScale(float scale)
        {
            transform.localScale = new Vector3(
                _baseScale.x * scale,
                _baseScale.y * scale,
                _baseScale.z);
        }

        private void OnEnable()
        {
            SetCursor(_cursorSprite);

            // OnDisable uses the same condition, so handlers are removed only if they were added
            // here.
            if (_cursorClickedSprite != null
                && _clickAction != null
                && _clickAction.action != null)
            {
                _clickAction.action.Enable();
                _clickAction.action.started += OnClickStarted;
                _clickAction.action.performed += OnClickFinished;
            }
        }

        private void OnDisable()
        {
            if (_cursorClickedSprite != null
                && _clickAction != null
                && _clickAction.action != null)
            {
                _clickAction.action.started -= OnClickStarted;
                _clickAction.action.performed -= OnClickFinished;
            }
        }

        /// <summary>
        /// Checks run in order: a missing or disabled virtual mouse hides the cursor, then mobile
        /// without gamepad or native mouse hides it, then SoftwareCursor mode shows it; in any
        /// other mode it shows only when no native mouse is enabled.
        /// </summary>
        private bool ShouldDriveSoftwareCursor()
        {
            if (_virtualMouseInput.virtualMouse == null
                || !_virtualMouseInput.virtualMouse.enabled)
                return false;

            if (Utils.IsMobilePlateform(true)
                && !InputUtils.IsGamepadEnabled()
                && !InputUtils.IsNativeMouseEnabled())
                return false;

            if (_virtualMouseInput.cursorMode == VirtualMouseInput.CursorMode.SoftwareCursor)
                return true;

            return !InputUtils.IsNativeMouseEnabled();
        }

        private void LateUpdate()
        {
            if (ShouldDriveSoftwareCursor())
            {
                var pos = _virtualMouseInput.virtualMouse.position.value;
                transform.position = pos;
                _canvasGroup.alpha = 1;
            }
            else
            {
                // Alpha zero hides the image while LateUpdate keeps running, so the cursor can
                // reappear on a later frame.
                _canvasGroup.alpha = 0;
            }

            _previousPosition = transform.position;
        }

        private void OnClickFinished(InputAction.CallbackContext obj)
        {
            SetCursor(_cursorSprite);
        }

        private void OnClickStarted(InputAction.CallbackContext obj)
        {
            SetCursor(_cursorClickedSprite);
        }

        private void SetCursor(Sprite sprite)
        {
            _image.sprite = sprite;
        }
    }
}
