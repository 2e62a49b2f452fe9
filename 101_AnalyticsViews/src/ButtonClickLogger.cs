/*
 * A button that, when clicked, logs a "ButtonClick" event with its configured key to the current
 * analytics platform.
 */
using UITools;
using UnityEngine;

namespace Analytics.Views
{
    internal sealed class ButtonClickLogger : BasicButton
    {
        private const string EventName = "ButtonClick";

        [SerializeField] private string _key = default;

        protected override void ClickAction()
        {
            // An unset or empty key skips logging entirely.
            if (string.IsNullOrEmpty(_key))
                return;

            AnalyticsManager.CurrentPlatform.LogEvent(EventName, _key);
        }
    }
}
