/*
 * Keeps this text showing the title of the parent container's lesson, blank when no lesson is set.
 */
using TextTools;
using UniRx;

public sealed class LessonTitleText : BasicText
{
    private void Start()
    {
        GetComponentInParent<LessonReactiveDataContainer>().Property.Subscribe(OnLessonDataChanged)
            .AddTo(gameObject);
    }

    private void OnLessonDataChanged(LessonData lesson)
    {
        SetText(lesson == null ? "" : lesson.Title);
    }
}
