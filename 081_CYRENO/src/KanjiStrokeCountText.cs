/*
 * Shows the current kanji's stroke count, either on its own or inserted at "#VALUE" in a localized
 * template when _withPrefix is set. A null kanji blanks the text.
 */
using UniRx;
using UnityEngine;
using TextTools;
using Localization;

public class KanjiStrokeCountText : BasicText
{
    const string PrefixKey = "Basic/StrokeCount/WithValue";

    [SerializeField]
    bool _withPrefix;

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
        if(kanji == null)
        {
            return "";
        }

        // The count is turned into a string first, so both branches insert the same text.
        var value = kanji.KanjiEntry.Stroke.ToString();
        return _withPrefix ? new LocalizedString(PrefixKey).Replace("#VALUE", value) : value;
    }
}
