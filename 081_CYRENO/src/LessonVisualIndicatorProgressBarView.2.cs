/*
 * Shows the saved progress of the parent container's lesson as a bar value. It refreshes on each
 * non-null lesson assigned and after lessons finish. ThrottleFrame(2) waits for two frames with no
 * further finish event, so a burst of finishes causes one refresh.
 */
using UITools;
using UniRx;
using UnityEngine;

public class LessonVisualIndicatorProgressBarView : ProgressBarView
{
    [SerializeField]
    private LessonsSavedDataHolder _lessonSavedData;

    private LessonReactiveDataContainer _lessonData;

    private void Awake()
    {
        _lessonData = GetComponentInParent<LessonReactiveDataContainer>();

        _lessonData.Property
            .Where(lesson => lesson != null)
            .Subscribe(OnLessonDataChanged)
            .AddTo(gameObject);

        LessonsEvents.Instance.OnLessonFinished.ThrottleFrame(2)
            .Subscribe(_ => RefreshView())
            .AddTo(gameObject);
    }

    private void OnLessonDataChanged(LessonData data)
    {
        RefreshView();
    }

    private void RefreshView()
    {
        float progress = GetProgress();
        SetValue(progress);
    }

    private float GetProgress()
    {
        return _lessonSavedData.GetLessonProgress(_lessonData.Value);
    }
}
