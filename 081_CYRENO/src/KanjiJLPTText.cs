/*
 * Shows the JLPT value of the parent container's current kanji and updates it on every change; a
 * null kanji blanks the text.
 */
using UniRx;
using UnityEngine;
using TextTools;

public class KanjiJLPTText : BasicText
{
    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    void RefreshView(KanjiModel kanji)
    {
        SetText(GetText(kanji));
    }

    string GetText(KanjiModel kanji)
    {
        return kanji == null ? "" :
            kanji.KanjiEntry.JLPT;
    }
}
