/*
 * Sets the bar to the exercice sequence's progress. Progress is recomputed when an exercice is
 * reported just finished and when the parent container's sequence changes; with no sequence the
 * bar shows 0.
 */
using UITools;
using UniRx;

public class LessonProgressBarView : ProgressBarView
{
    private LessonDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();
    }

    private void Start()
    {
        LessonsEvents.Instance.OnCurrentExerciceJustFinished.Subscribe(_ =>
        {
            RefreshView();
        }).AddTo(gameObject);
        
        _data.ExerciceSequenceProperty.Subscribe(_ =>
        {
            RefreshView();
        }).AddTo(gameObject);
    }

    private void RefreshView()
    {
        float value = _data.ExerciceSequence == null ? 0f : _data.ExerciceSequence.GetProgress();
        SetValue(value);
    }
}
