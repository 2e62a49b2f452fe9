/*
 * Shows the size of the parent container's lesson list by replacing #VALUE in a localized
 * template; a null or empty list counts as 0.
 */
using TextTools;
using Tools;
using UniRx;

public class LessonListResultCountView : BasicText
{
    private void Start()
    {
        GetComponentInParent<LessonListDataContainer>().LessonList
            .Subscribe(list => RefreshView(list.IsNullOrEmpty() ? 0 : list.Length))
            .AddTo(gameObject);
    }

    private void RefreshView(int count)
    {
        SetText(new Localization.LocalizedString("Basic/ResultWithValue").Replace("#VALUE", count.ToString()));
    }
}
