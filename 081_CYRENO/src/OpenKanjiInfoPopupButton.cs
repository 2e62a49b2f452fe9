/*
 * Copies the kanji of the parent container, possibly null, into a shared variable and then opens
 * the info popup in place of the current screen.
 */
using UITools;
using UnityEngine;

public class OpenKanjiInfoPopupButton : BasicButton
{
    [SerializeField]
    UIFlow.UIScreen _kanjiInfoPopup;

    [SerializeField]
    KanjiModelVariable _variable;

    protected override void ClickAction()
    {
        var kanjiContainer = GetComponentInParent<KanjiModelReactiveDataContainer>();

        var kanjiModel = kanjiContainer.Value;

        _variable.SetValue(kanjiModel, false);

        _kanjiInfoPopup.OpenWithReplace();
    }
}
