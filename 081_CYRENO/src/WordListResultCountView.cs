/*
 * Shows the number of words in the filtered list as localized text. A null or empty list counts as
 * 0, and the count replaces "#VALUE".
 */
using Localization;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;


public class WordListResultCountView : BasicText
{
    private void Start()
    {
        GetComponentInParent<WordListDataContainer>().WordList
            .Subscribe(list => { RefreshView(list.IsNullOrEmpty() ? 0 : list.Length); })
            .AddTo(gameObject);
    }

    private void RefreshView(int count)
    {
        SetText(new LocalizedString("Basic/ResultWithValue").Replace("#VALUE",
            count.ToString()));
    }
}
