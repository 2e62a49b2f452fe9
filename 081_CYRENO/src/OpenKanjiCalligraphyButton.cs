/*
 * Opens the calligraphy popup for the shown kanji, first storing its characters in the shared
 * variable so they are in place when the popup opens; with no kanji the null character is passed.
 */
using JapaneseCalligraphy;
using UITools;
using UnityEngine;

public class OpenKanjiCalligraphyButton : BasicButton
{
    [SerializeField]
    UIFlow.UIScreen _wordCalligraphyPopup;

    [SerializeField]
    CalligraphyCharactersReactiveVariable _characterVariable;

    KanjiModelReactiveDataContainer _data;

    void Awake()
    {
        _data = GetComponentInParent<KanjiModelReactiveDataContainer>();
    }

    protected override void ClickAction()
    {
        var kanji = _data.Value == null ? '\0' : _data.Value.KanjiEntry.Kanji;

        _characterVariable.SetValue(CalligraphyCharactersWithIndex.FromKanji(kanji));

        _wordCalligraphyPopup.Open();
    }
}
