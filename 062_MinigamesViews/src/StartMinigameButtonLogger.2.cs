/*
 * On click, logs a ButtonClick analytics event named MgButton_ followed by the parent container's
 * minigame key, so a key of quiz logs MgButton_quiz.
 */
using Tools;
using UITools;

namespace Minigames.Views
{
    sealed class StartMinigameButtonLogger : BasicButton
    {
        private MinigameDataContainer _data;

        void Awake()
        {
            _data = GetComponentInParent<MinigameDataContainer>();
        }

        protected override void ClickAction()
        {
            string name = $"MgButton_{_data.Value.Key}";
            Analytics.AnalyticsManager.CurrentPlatform.LogEvent("ButtonClick", name);
        }
    }
}
