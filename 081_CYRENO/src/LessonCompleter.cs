/*
 * Triggerable component that records its configured lesson as completed in the saved lesson data,
 * then raises the lesson-finished event.
 */
using UnityEngine;
using Tools;

public sealed class LessonCompleter : MonoBehaviour, ITriggerable
{
    [SerializeField]
    LessonData _lessonData;

    [SerializeField] 
    LessonsSavedDataHolder _lessonSavedData;

    public void CompleteLesson()
    {
        _lessonSavedData.CompleteLesson(_lessonData, true);
        LessonsEvents.Instance.LessonFinished(true,_lessonData);
    }

    /// <summary>
    /// Reports no effect once the saved data already marks the lesson as finished, so a repeat
    /// trigger changes nothing that can be seen.
    /// </summary>
    public bool HasNoEffect() => _lessonSavedData.IsLessonFinished(_lessonData);
    public void Trigger(GameObject source)
    {
        CompleteLesson();
    }
}
