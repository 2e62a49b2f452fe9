/*
 * On click, starts the lesson currently selected in the parent lesson list container. That
 * selection is null when the filtered list is empty.
 */
using UnityEngine;
using Tools;
using UITools;

public class StartSelectedLessonButton : BasicButton
{
    private LessonListDataContainer _data;
    
    #region MonoBehaviour
    private void Awake()
    {
        _data = GetComponentInParent<LessonListDataContainer>();
    }
    
    protected override void ClickAction()
    {
        var selectedLesson = _data.SelectedLesson.Value;
        LessonManager.Instance.StartLesson(selectedLesson);
    } 
    #endregion
}
