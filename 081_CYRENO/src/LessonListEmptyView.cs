/*
 * Shows its content only while the filtered lesson list is null or empty.
 */
using Tools;
using UITools;
using UniRx;

public class LessonListEmptyView : WidgetWithContent
{
    private void Awake()
    {
        GetComponentInParent<LessonListDataContainer>().LessonList
            .Subscribe(list => Show(list.IsNullOrEmpty()))
            .AddTo(gameObject);
    }
}
