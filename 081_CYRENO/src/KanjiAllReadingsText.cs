/*
 * Shows every reading of the current kanji on one line, kun readings first, then on readings, then
 * any other type, each stripped of whitespace and joined by the Japanese comma.
 */
using System.Linq;
using TextTools;
using Tools;
using UniRx;

/// <summary>
/// 漢字のすべての読み
/// </summary>
sealed class KanjiAllReadingsText : BasicText
{
    const string Separator = "、";

    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>()
            .Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    void RefreshView(KanjiModel kanji)
    {
        var text = GetReadingText(kanji);
        // An empty result, including a null kanji, hides the object; the subscription lives until
        // destroy, so a later kanji with readings turns it back on.
        gameObject.SetActive(!string.IsNullOrEmpty(text));
        SetText(text);
    }

    string GetReadingText(KanjiModel kanji)
    {
        if(kanji == null)
        {
            return "";
        }
        var ordered = kanji.Readings.OrderBy(r => GetOrder(r.Type));
        var result = ordered.Select(r => r.Reading.RemoveAllWhiteSpace());

        return string.Join(Separator, result);
    }

    int GetOrder(KanjiReadingType type)
    {
        switch (type) {
            case KanjiReadingType.Kun:
                return 0;
            case KanjiReadingType.On:
                return 1;
            default:
                return 2;
        }
    }
}
