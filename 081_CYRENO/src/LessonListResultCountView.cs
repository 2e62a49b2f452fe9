/*
 * Shows the size of the parent's lesson list in a localized result line, with the count put in
 * place of #VALUE. A null or empty list shows 0.
 */
using Localization;
using TextTools;
using Tools;
using UniRx;
using UnityEngine.UI;

public class LessonListResultCountView : BasicText
{
    private void Start()
    {
        GetComponentInParent<LessonListDataContainer>()
            .LessonList
            .Subscribe(list => { RefreshView(list.IsNullOrEmpty() ? 0 : list.Length); })
            .AddTo(gameObject);
    }

    private void RefreshView(int count)
    {
        SetText(new LocalizedString("Basic/ResultWithValue").Replace("#VALUE", count.ToString()));
    }
}
