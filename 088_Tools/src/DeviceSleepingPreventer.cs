/*
 * Keeps Screen.sleepTimeout in step with the PreventDeviceSleeping option for as long as this
 * GameObject exists.
 */
using UniRx;
using UnityEngine;

namespace Tools {
internal sealed class DeviceSleepingPreventer : MonoBehaviour
{
    private void Start()
    {
        // The current value arrives on subscribe, so it is applied at Start. AddTo ends the
        // subscription when the GameObject is destroyed.
        BatteryOptions.Instance.PreventDeviceSleeping.Property.Subscribe(OnOptionChanged).AddTo(gameObject);
    }

    private void OnOptionChanged(bool preventToSleep)
    {
        Screen.sleepTimeout = preventToSleep ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
    }
}
}
