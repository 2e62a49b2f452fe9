/*
 * On click, logs a "ButtonClick" analytics event whose value is "MgButton_" followed by the parent
 * container's minigame key.
 */
using Ralvizo.Analytics;
using Ralvizo.UITools;

namespace Minigames.Views
{
    internal sealed class StartMinigameButtonLogger : BasicButton
    {
        private MinigameDataContainer _data;

        private void Awake()
        {
            _data = GetComponentInParent<MinigameDataContainer>();
        }

        protected override void ClickAction()
        {
            var value = "MgButton_" + _data.Value.Key;
            AnalyticsManager.CurrentPlatform.LogEvent("ButtonClick", value);
        }
    }
}
