/*
 * Shows one of two on-screen controller layouts, the virtual joystick or the cross directional
 * pad, chosen by the singleton's controller mode value.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace MobileController.View
{
    public class PhoneControllerModeEnablerView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _virtualJoystick;
        [SerializeField]
        private GameObject _crossDirectionalPad;

        private void Awake()
        {
            VirtualControllerOption.Instance.ControllerMode.Property
                .Subscribe(OnControllerModeChanged)
                .AddTo(gameObject);
        }

        private void OnControllerModeChanged(int mode)
        {
            // Mode 0 selects the joystick and mode 1 the pad. Any other value hides both.
            _virtualJoystick.SetActive(mode == 0);
            _crossDirectionalPad.SetActive(mode == 1);
        }
    }
}
