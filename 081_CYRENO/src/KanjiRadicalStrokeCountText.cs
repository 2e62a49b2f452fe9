/*
 * Shows the stroke count of the radical in the parent container. It shows either the bare number
 * or a localized phrase with the number in #VALUE, and empty text for null.
 */
using Localization;
using TextTools;
using UniRx;
using UnityEngine;

internal sealed class KanjiRadicalStrokeCountText : BasicText
{
    private const string PrefixKey = "Basic/StrokeCount/WithValue";
    [SerializeField] private bool _withPrefix;
    
    private void Start()
    {
        GetComponentInParent<KanjiRadicalModelReactiveDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(KanjiRadicalModel radical)
    {
        SetText(GetText(radical));
    }

    private string GetText(KanjiRadicalModel radical)
    {
        if (radical == null)
            return "";

        // For 7 strokes this gives "7", or the localized phrase with #VALUE replaced by 7.
        var texValue = radical.Radical.Stroke.ToString();
        return _withPrefix
            ? new LocalizedString(PrefixKey).Replace("#VALUE",texValue)
            : texValue;
    }
}
