/*
 * Fires the base trigger when the configured lesson is completed. Flags control the case where
 * saved data already marks the lesson finished at Start.
 */
using Tools;
using UnityEngine;
using UniRx;

public class TriggerAfterLessonCompleted : BaseTrigger
{
    [SerializeField]
    private LessonData _lesson;

    [SerializeField]
    private LessonsSavedDataHolder _lessonSavedData;
    
    [SerializeField]
    private bool _triggerOnlyFirstTimeLessonIsFinished = true;

    [SerializeField]
    private bool _triggerOnStartIfCompleted;

    [SerializeField]
    private bool _dontListenToLessonCompletion;

    private void Start()
    {
        if (_lessonSavedData.IsLessonFinished(_lesson))
        {
            // If the lesson is already finished, it either fires now and stops, or, in
            // first-time-only mode, never fires; otherwise it goes on to listen.
            if (_triggerOnStartIfCompleted)
            {
                Trigger();

                return;
            }

            if (_triggerOnlyFirstTimeLessonIsFinished)
            {
                return;
            }
        }

        if (_dontListenToLessonCompletion)
        {
            return;
        }

        // Only events whose first item is true and whose lesson matches count, and Take(1) fires
        // at most once.
        LessonsEvents.Instance.OnLessonFinished
            .Where(pair => pair.Item1 && pair.Item2 == _lesson)
            .Take(1)
            .Subscribe(_ =>
            {
                Trigger();
            }).AddTo(gameObject);
    }
}
