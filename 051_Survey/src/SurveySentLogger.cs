/*
 * Reports each survey send outcome from the SurveyDataContainer on the same object as an analytics
 * event named FeedbackSent. The value is "success", or "fail_" followed by the error message.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Survey
{
    [RequireComponent(typeof(SurveyDataContainer))]
    internal sealed class SurveySentLogger : MonoBehaviour
    {
        private void Start()
        {
            var surveyDataContainer = GetComponent<SurveyDataContainer>();

            surveyDataContainer.SurveySentFailed.Subscribe(exception =>
            {
                // A failure whose message is "timeout" produces the value "fail_timeout".
                var value = $"fail_{exception.Message}";
                LogSentEvent(value);
            }).AddTo(gameObject);

            surveyDataContainer.SurveySentSuccess.Subscribe(exception =>
            {
                LogSentEvent("success");
            }).AddTo(gameObject);
        }

        private void LogSentEvent(string value)
        {
            Analytics.AnalyticsManager.CurrentPlatform.LogEvent("FeedbackSent", value);
        }
    }
}
