/*
 * Sends KinokoIntro analytics events for the start, each step and the finish of the introduction,
 * and sends none while it is a replay.
 */
using System;
using Analytics;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(IntroductionDataContainer))]
public class KinokoIntroductionLogger : MonoBehaviour
{
    private IntroductionDataContainer _data;
    private void Awake()
    {
        _data = GetComponent<IntroductionDataContainer>();
        // A replay is only known once the introduction starts, after this Awake.
        _data.OnStepChanged.Where(_ => !_data.IsReplay).Subscribe(OnStepChanged).AddTo(gameObject);
        _data.OnIntroductionStarted.Where(_ => !_data.IsReplay).Subscribe(_ => LogStarted()).AddTo(gameObject);
        _data.OnIntroductionFinished.Where(_ => !_data.IsReplay).Subscribe(_ => LogFinished()).AddTo(gameObject);
    }

    private void LogStarted()
    {
        AnalyticsManager.CurrentPlatform.LogEvent("KinokoIntro", "start");
    }

    private void LogFinished()
    {
        AnalyticsManager.CurrentPlatform.LogEvent("KinokoIntro", "finish");
    }

    private void OnStepChanged(IntroductionData.Step step)
    {
        // The event name uses the container's current index, so index 3 logs step_3.
        string eventParam = $"step_{_data.CurrentStepIndex}";
        AnalyticsManager.CurrentPlatform.LogEvent("KinokoIntro", eventParam);
    }
}
