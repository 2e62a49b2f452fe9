/*
 * Shows how many kanji are in the parent IReactiveKanjiList by inserting the count into a GameText
 * template at "#VALUE", and updates the count each time the list changes.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using TextTools;
using Tools;

internal sealed class KanjiListResultCountView : BasicText
{
    [SerializeField]
    GameText _gameText;
    [SerializeField]
    bool _countOnlyUnlocked;

    void Start()
    {
        GetComponentInParent<IReactiveKanjiList>().List
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    void RefreshView(KanjiModel[] kanjiList)
    {
        // A null list counts as 0; when _countOnlyUnlocked is set, locked kanji are skipped, so 5
        // kanji with 3 unlocked show 3 instead of 5.
        var resultCount = kanjiList == null ? 0 : kanjiList.Count(k => !_countOnlyUnlocked || k.IsUnlocked);
        SetText(_gameText.Replace("#VALUE", resultCount.ToString()));
    }
}
