using Tools;
using UITools;

public class StartSelectedLessonButton : BasicButton
{
    private LessonListDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<LessonListDataContainer>();
    }

    protected override void ClickAction()
    {
        // Nothing to start when the filtered list is empty, since SelectFirstLesson then selects null.
        var selectedLesson = _data.SelectedLesson.Value;
        if (selectedLesson == null) return;
        Singleton<LessonManager>.Instance.StartLesson(selectedLesson);
    }
}
