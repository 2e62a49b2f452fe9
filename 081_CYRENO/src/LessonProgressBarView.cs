/*
 * Sets the bar to the parent lesson's exercise-sequence progress. It refreshes when an exercise
 * has just finished and whenever the sequence itself is replaced.
 */
using UITools;
using UniRx;
using UnityEngine;

public class LessonProgressBarView : ProgressBarView
{
    private LessonDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();
    }

    private void Start()
    {
        LessonsEvents.Instance.OnCurrentExerciceJustFinished
            .Subscribe(_ => { RefreshView(); })
            .AddTo(gameObject);
        
        _data.ExerciceSequenceProperty
            .Subscribe(_ =>
            {
                RefreshView();
            }).AddTo(gameObject);
    }

    private void RefreshView()
    {
        // A null sequence counts as 0 progress instead of failing.
        var progress = _data.ExerciceSequence == null ? 0f : _data.ExerciceSequence.GetProgress();
        SetValue(progress);
    }
}
