/*
 * Logs a "ButtonClick" analytics event with a serialized key each time this button's click action
 * runs.
 */
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace Analytics.Views
{
    internal sealed class ButtonClickLogger : BasicButton
    {
        private const string EventName = "ButtonClick";

        [SerializeField] private string _key;

        protected override void ClickAction()
        {
            // A button with no key set logs nothing.
            if (string.IsNullOrEmpty(_key))
                return;

            AnalyticsManager.CurrentPlatform.LogEvent(EventName, _key);
        }
    }
}
