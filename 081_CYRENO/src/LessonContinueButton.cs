/*
 * Forwards each click to ContinueLesson on the LessonDataContainer found in its parents during
 * Awake.
 */
using UITools;

public class LessonContinueButton : BasicButton
{
    private LessonDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();
    }

    protected override void ClickAction()
    {
        _data.ContinueLesson();
    }
}
