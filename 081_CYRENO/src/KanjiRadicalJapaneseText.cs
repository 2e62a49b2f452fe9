/*
 * Shows the Japanese name of the radical held by the parent container, refreshing on every emitted
 * value and showing empty text when the value is null.
 */
using TextTools;
using UniRx;


internal sealed class KanjiRadicalJapaneseText : BasicText
{
    private void Start()
    {
        GetComponentInParent<KanjiRadicalModelReactiveDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(KanjiRadicalModel kanji)
    {
        SetText(GetText(kanji));
    }

    private string GetText(KanjiRadicalModel kanji)
    {
        if (kanji == null)
            return "";
        
        return kanji.Radical.Japanese;
    }
}
