/*
 * On click, makes the lesson of the enclosing row the selection of the enclosing lesson list
 * container.
 */
using UnityEngine;
using Tools;
using UITools;

public class LessonSelectionButton : BasicButton
{
    protected override void ClickAction()
    {
        LessonListDataContainer listData = GetComponentInParent<LessonListDataContainer>();
        LessonReactiveDataContainer data = GetComponentInParent<LessonReactiveDataContainer>();
        listData.SelectLesson(data.Value);
    }
}
