/*
 * Shows the radical character of the model held by the parent container, refreshing on every
 * emitted value and showing empty text for null.
 */
using TextTools;
using UniRx;

internal sealed class KanjiRadicalModelText : BasicText
{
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
        
        return radical.Radical.Radical;
    }
}
