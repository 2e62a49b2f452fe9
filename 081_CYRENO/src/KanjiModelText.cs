/*
 * Shows the kanji character of the parent container's current model and updates it on every
 * change. The text is blank for a null model, and also for a locked kanji when _hideNotUnlocked is
 * set.
 */
using UniRx;
using UnityEngine;
using TextTools;

public class KanjiModelText : BasicText
{
    [SerializeField]
    bool _hideNotUnlocked;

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
        return kanji == null || (_hideNotUnlocked && !kanji.IsUnlocked)
            ? "" : kanji.KanjiEntry.Kanji.ToString();
    }
}
