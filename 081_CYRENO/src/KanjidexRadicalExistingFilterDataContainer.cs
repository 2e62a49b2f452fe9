/*
 * Collects the distinct stroke counts present in the radical list each time the sibling list
 * container announces a new full list. Because OnInitDone carries the unfiltered list, this set
 * does not shrink when filters are applied.
 */
using UniRx;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(KanjiRadicalListDataContainer))]
public class KanjidexRadicalExistingFilterDataContainer : MonoBehaviour
{
    public IReadOnlyReactiveProperty<int[]> ExistingStrokeCounts => _existingStrokeCounts;

    readonly ReactiveProperty<int[]> _existingStrokeCounts = new ReactiveProperty<int[]>();

    void Awake()
    {
        GetComponent<KanjiRadicalListDataContainer>().OnInitDone.Subscribe(OnKanjiListInit).AddTo(gameObject);
    }

    void OnKanjiListInit(KanjiRadicalModel[] entries)
    {
        InitPossibleFiltersData(entries);
    }

    void InitPossibleFiltersData(KanjiRadicalModel[] entries)
    {
        // Each stroke count appears only once, and the result is not sorted here; for radicals
        // with 3, 5, 3 strokes the array holds 3 and 5.
        _existingStrokeCounts.Value = entries
            .Select(k => k.Radical.Stroke)
            .Distinct()
            .ToArray()
        ;
    }
}
