/*
 * Shows the saved progress of the current lesson. It refreshes when a non-null lesson arrives and
 * after a lesson finishes.
 */
using System;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

public class LessonVisualIndicatorProgressBarView : ProgressBarView
{
    [SerializeField] private LessonsSavedDataHolder _lessonSavedData;
    
    private LessonReactiveDataContainer _lessonData;

    private void Awake()
    {
        _lessonData = GetComponentInParent<LessonReactiveDataContainer>();
        
        _lessonData.Property
            .Where(lesson => lesson != null)
            .Subscribe(OnLessonDataChanged)
            .AddTo(gameObject);

        LessonsEvents.Instance.OnLessonFinished
            .ThrottleFrame(2)
            .Subscribe(_ => { RefreshView(); })
            .AddTo(gameObject);

    }

    private void OnLessonDataChanged(LessonData data)
    {
        RefreshView();
    }

    private void RefreshView()
    {
        SetValue( GetProgress());
    }

    private float GetProgress()
    {
        return _lessonSavedData.GetLessonProgress(_lessonData.Value);
    }
}
