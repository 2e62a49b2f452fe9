/*
 * Sends a LessonCompletion analytics event with the lesson's key for every lesson the saved lesson
 * data reports as completed, for as long as this GameObject lives.
 */
using System;
using Analytics;
using UniRx;
using UnityEngine;

public class LessonCompletionLogger: MonoBehaviour
{
    [SerializeField] private LessonsSavedDataHolder _lessonsSavedData;

    private void Awake()
    {
        _lessonsSavedData.LessonCompletedObservable.Subscribe(LogLessonEvent).AddTo(gameObject);
    }

    private void LogLessonEvent(LessonData lesson)
    {
        AnalyticsManager.CurrentPlatform.LogEvent("LessonCompletion", lesson.Key);
    }
}
