/*
 * Displays how many radicals the parent list container holds by putting the count into the
 * configured text's #VALUE placeholder; a null list counts as zero.
 */
using System.Linq;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

internal sealed class KanjiRadicalListResultCountView : BasicText
{
    [SerializeField] private GameText _gameText;
    
    private void Start()
    {
        GetComponentInParent<KanjiRadicalListDataContainer>().List
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(KanjiRadicalModel[] kanjiList)
    {
        var count = kanjiList?.Count() ?? 0;
        SetText(_gameText.Replace("#VALUE", count.ToString()));
    }
}
