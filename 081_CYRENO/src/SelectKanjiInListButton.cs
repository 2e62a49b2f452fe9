/*
 * Selects the kanji of its row in the parent IReactiveKanjiList on click, and stays disabled while
 * the row has no kanji or, with _disableNotUnlocked, a locked one.
 */
using UITools;
using UniRx;
using UnityEngine;

/// <summary>
/// リスト内の漢字を選択するボタン。
/// </summary>
public class SelectKanjiInListButton : BasicButton
{
    [SerializeField]
    bool _disableNotUnlocked;

    [SerializeField]
    bool _allowUnselectOnClick;

    IReactiveKanjiList _data;

    protected override void Start()
    {
        base.Start();

        _data = GetComponentInParent<IReactiveKanjiList>();

        var kanjiDisplay = GetComponentInParent<KanjiModelReactiveDataContainer>();
        kanjiDisplay.Property.Subscribe(k => Enable(k != null && (!_disableNotUnlocked || k.IsUnlocked)))
                             .AddTo(gameObject);
    }

    protected override void ClickAction()
    {
        var displayer = GetComponentInParent<KanjiModelReactiveDataContainer>();
        var model = displayer.Value;

        // With _allowUnselectOnClick, clicking the kanji that is already selected clears the
        // selection instead.
        if (_allowUnselectOnClick && _data.SelectedElement.Value == model)
            _data.Select(null);
        else
            _data.Select(model);
    }
}
