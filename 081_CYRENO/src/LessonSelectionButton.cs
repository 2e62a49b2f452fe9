/*
 * On click, selects the lesson held by the enclosing row in the enclosing lesson list.
 */
using UITools;

public class LessonSelectionButton : BasicButton
{
    protected override void ClickAction()
    {
        var data = GetComponentInParent<LessonListDataContainer>();
        var lesson = GetComponentInParent<LessonReactiveDataContainer>();
        
        data.SelectLesson(lesson.Value);
    }
}
