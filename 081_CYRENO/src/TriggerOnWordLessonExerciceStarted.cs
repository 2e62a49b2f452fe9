/*
 * Fires one frame after every exercice-started event; nothing subscribes if HasNoEffect holds at
 * Start.
 */
using Tools;
using UnityEngine;
using UniRx;

public class TriggerOnWordLessonExerciceStarted : BaseTrigger
{
    private void Start()
    {
        if (HasNoEffect())
        {
            return;
        }

        LessonsEvents.Instance.OnExerciceStarted.DelayFrame(1).Subscribe(_ =>
        {
            Trigger();
        }).AddTo(gameObject);
    }
}
