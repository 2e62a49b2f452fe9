/*
 * Fires once per component lifetime when the battery falls to the threshold while the low-battery
 * warning option is on.
 */
using UnityEngine;

namespace Tools
{
    public class LowBatteryTrigger : BaseTrigger
    {
        [SerializeField, Range (0, 1f)] private float _threshold = 0.1f;

        private bool _alreadyTriggered;

        private void Update()
        {
            if (_alreadyTriggered)
            {
                return;
            }
            
            if (ShouldTrigger())
            {
                Trigger();
                _alreadyTriggered = true;
            }
        }

        private bool ShouldTrigger()
        {
            if (!BatteryOptions.Instance.LowBatteryWarning.Value) return false;
            // Non-positive levels are ignored, such as -1 when the platform reports no battery.
            if (SystemInfo.batteryLevel <= 0) return false;
            return SystemInfo.batteryLevel <= _threshold;
        }
    }
}
