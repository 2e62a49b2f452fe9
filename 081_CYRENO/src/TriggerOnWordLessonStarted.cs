/*
 * Fires, with no frame delay, on each intro-screen event for the configured word lesson; nothing
 * subscribes when HasNoEffect holds at Start.
 */
using Tools;
using UnityEngine;
using UniRx;

public class TriggerOnWordLessonStarted : BaseTrigger
{
    [SerializeField]
    private WordLessonData _lesson;

    private void Start()
    {
        if (HasNoEffect())
        {
            return;
        }

        LessonsEvents.Instance.OnIntroScreenDisplayed
            .Where(t => t.Item1 == _lesson)
            .Subscribe(lesson =>
            {
                Trigger();
            }).AddTo(gameObject);
    }
}
