/*
 * On the platforms listed in _concernedPlatforms, moves the virtual mouse device to the current
 * touch point every frame so the virtual pointer follows the finger. On any other platform the
 * component removes itself in Awake.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.UI;
// ReSharper disable ConvertIfStatementToReturnStatement

namespace InputSystemTools.VirtualMouse
{
    /// <summary>
    /// Sync the virtual mouse position with touch position on mobile platform.
    /// </summary>
    [RequireComponent(typeof(VirtualMouseInput))]
    internal sealed class VirtualMouseTouchSync : MonoBehaviour
    {
        [SerializeField]
        private RuntimePlatform[] _concernedPlatforms;

        private VirtualMouseInput _virtualMouseInput;

        private void Awake()
        {
            // An empty list matches no platform, so the component is removed.
            if (!_concernedPlatforms.Contains(Application.platform))
            {
                Destroy(this);
                return;
            }
            _virtualMouseInput = GetComponent<VirtualMouseInput>();
        }

        private void Update()
        {
            var vmouse = _virtualMouseInput.virtualMouse;
            // Skipped while the device does not exist yet or is disabled.
            if (vmouse == null || !vmouse.enabled)
            {
                return;
            }

            if (TryGetTouchPosition(out var position))
            {
                InputState.Change(vmouse.position, position);
            }
        }

        private static bool TryGetTouchPosition(out Vector2 position)
        {
            // The Input System primary touch is used when it is pressed; otherwise the first touch
            // from the legacy Input API is used, if there is one.
            var newTouch = Touchscreen.current;
            if (newTouch != null && newTouch.enabled)
            {
                var primary = newTouch.primaryTouch;
                if (primary.press.isPressed)
                {
                    position = primary.position.ReadValue();
                    return true;
                }
            }

            if (Input.touchCount > 0)
            {
                position = Input.GetTouch(0).position;
                return true;
            }

            // With no touch, the device position stays where it was.
            position = default;
            return false;
        }
    }
}
