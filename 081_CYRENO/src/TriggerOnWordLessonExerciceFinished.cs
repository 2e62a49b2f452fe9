/*
 * Fires one frame after each current-exercice-finished event; nothing subscribes if HasNoEffect
 * holds at Start.
 */
using Tools;
using UnityEngine;
using UniRx;

public class TriggerOnWordLessonExerciceFinished : BaseTrigger
{
    private void Start()
    {
        if (HasNoEffect())
        {
            return;
        }

        LessonsEvents.Instance.OnCurrentExerciceFinished.DelayFrame(1).Subscribe(_ =>
        {
            Trigger();
        }).AddTo(gameObject);
    }
}
