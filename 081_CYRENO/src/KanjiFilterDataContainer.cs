/*
 * Holds the shared kanji filter, which is changed in place. Each change is pushed to subscribers
 * by setting the same filter object again, and a flag tracks whether any filter criterion is
 * active.
 */
using Tools;
using UnityEngine;
using UniRx;

public class KanjiFilterDataContainer : ReactivePropertyDataContainer<KanjiModelFitler>,IActiveFilter
{
    private readonly ReactiveProperty<bool> _isActive = new ReactiveProperty<bool>(false);
    public IReadOnlyReactiveProperty<bool> HasAnyFilterActive => _isActive;


    public void Search(string content)
    {
        // Skipping an unchanged search avoids filtering the list again for nothing.
        if (Value.Search == content)
        {
            return;
        }

        Value.SetSearch(content);
        ApplyCurrentFilter();
    }

    public void ApplyCurrentFilter()
    {
        SetValue(Value, true);
        _isActive.Value = Value != null && Value.IsActive;
    }
}
