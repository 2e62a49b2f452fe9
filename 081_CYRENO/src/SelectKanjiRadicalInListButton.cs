/*
 * On click, reads the radical held by the nearest parent radical container at that moment and
 * selects it in the parent list container found at start.
 */
using Tools;
using UITools;
using UniRx;

internal sealed class SelectKanjiRadicalInListButton : BasicButton
{
    private KanjiRadicalListDataContainer _data;

    protected override void Start()
    {
        base.Start();
        _data = GetComponentInParent<KanjiRadicalListDataContainer>();
    }

    protected override void ClickAction()
    {
        var radical = GetComponentInParent<KanjiRadicalModelReactiveDataContainer>().Value;
        _data.Select(radical);
    }
}
