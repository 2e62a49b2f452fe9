/*
 * Shows either the virtual joystick or the cross pad, depending on the controller mode held by the
 * option singleton.
 */
using UnityEngine;
using UniRx;
using Tools;

namespace MobileController.View
{
    public class PhoneControllerModeEnablerView : MonoBehaviour
    {
        [SerializeField] private GameObject _virtualJoystick = default;
        [SerializeField] private GameObject _crossDirectionalPad = default;

        private void Awake()
        {
            VirtualControllerOption.Instance.ControllerMode.Property.Subscribe(OnControllerModeChanged).AddTo(gameObject);
        }

        private void OnControllerModeChanged(int mode)
        {
            // Mode 0 selects the joystick and mode 1 the cross pad. Any other value hides both.
            _virtualJoystick.SetActive(mode == 0);
            _crossDirectionalPad.SetActive(mode == 1);
        }
    }
}
