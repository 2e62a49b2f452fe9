/*
 * A trigger component that listens for Input System device changes while enabled. It fires the
 * base Trigger on gamepad connection changes, and a serialized flag chooses whether disconnects or
 * reconnects fire it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    internal sealed class TriggerOnGamepadUnpluged : Tools.BaseTrigger
    {
        [SerializeField]
        private bool _triggerOnUnpluged = true;

        private void OnEnable()
        {
            InputSystem.onDeviceChange += OnDeviceChange;
        }

        private void OnDisable()
        {
            InputSystem.onDeviceChange -= OnDeviceChange;
        }

        private void OnDeviceChange(InputDevice device, InputDeviceChange change)
        {
            if (device is Gamepad)
            {
                // With _triggerOnUnpluged true, only disconnects fire; with it false, only
                // reconnects do; other device changes are ignored.
                switch (change)
                {
                    case InputDeviceChange.Disconnected:
                    if(!_triggerOnUnpluged)
                        return;
                    Trigger();
                    break;
                    case InputDeviceChange.Reconnected:
                    if(!_triggerOnUnpluged)
                        Trigger();
                    break;
                }
            }
        }
    }
}
