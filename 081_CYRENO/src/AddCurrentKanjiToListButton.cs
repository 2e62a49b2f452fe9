/*
 * Adds or removes the kanji shown by the nearest parent KanjiModelReactiveDataContainer to or from
 * the parent KanjiModelListDataContainer on click; _remove picks which action the button performs.
 */
using UITools;
using UnityEngine;

/// <summary>
/// 選択してある漢字をリストに追加するボタン。
/// </summary>
public class AddCurrentKanjiToListButton : BasicButton
{
    [SerializeField]
    bool _remove;

    KanjiModelReactiveDataContainer _kanjiData;

    void Awake()
    {
        _kanjiData = GetComponentInParent<KanjiModelReactiveDataContainer>();
    }

    protected override void ClickAction()
    {
        var model = _kanjiData.Value;
        if (model == null)
            return;

        // The list container is looked up on every click, unlike the kanji container cached in
        // Awake.
        var container = GetComponentInParent<KanjiModelListDataContainer>();
        if (_remove)
        {
            container.Remove(model);
        }
        else
        {
            container.Add(model);
        }
    }
}
