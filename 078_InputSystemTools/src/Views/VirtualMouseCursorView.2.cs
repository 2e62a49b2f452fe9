/*
 * Drives the image of a virtual mouse cursor and shows the normal sprite on enable. When a clicked
 * sprite and a click action are set, it enables the action and swaps to the clicked sprite when
 * the click starts. It switches back to the normal sprite when the action is performed. Each frame
 * it copies the parent canvas's x scale into its own x and y scale.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

namespace InputSystemTools.Views
{
    [RequireComponent(typeof(Image))]
    /// <summary>
    /// Used for mouse click event. setCursor will set the material
    /// or the sprite of the cursor
    /// </summary>
    internal sealed class VirtualMouseCursorView : MonoBehaviour
    {
        [SerializeField] private Sprite _cursorSprite;
        [Header("Optional")]
        [SerializeField] private Sprite _cursorClickedSprite;
        [SerializeField] private InputActionReference _clickAction;
        private Image _image;
        private Canvas _canvas;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _canvas = GetComponentInParent<Canvas>();
        }

        private void OnEnable()
        {
            SetCursor(_cursorSprite);

            // The clicked sprite and the action are optional; if any of them is missing, the
            // cursor keeps the normal sprite.
            if(_cursorClickedSprite != null &&
            _clickAction != null &&
            _clickAction.action != null)
            {
                _clickAction.action.Enable();
                _clickAction.action.started += OnClickStarted;
                _clickAction.action.performed += OnClickFinished;
            }
        }

        private void OnDisable()
        {
            if(_cursorClickedSprite != null &&
            _clickAction != null &&
            _clickAction.action != null)
            {
                // Same condition as in OnEnable, so only handlers that were attached are removed;
                // the action itself stays enabled.
                _clickAction.action.started -= OnClickStarted;
                _clickAction.action.performed -= OnClickFinished;
            }
        }

        private void Update()
        {
            // Only the x scale is used, for both axes: a canvas scale of (0.5, 0.6, 1) gives the
            // cursor a scale of (0.5, 0.5, 1).
            var scale = _canvas.transform.localScale.x;
            transform.localScale = new Vector3(scale,
            scale,
            1);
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
