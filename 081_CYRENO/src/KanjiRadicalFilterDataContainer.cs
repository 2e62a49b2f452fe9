/*
 * Shares one KanjiRadicalModelFitler instance between the radical list and the UI controls that
 * edit it. Controls change the instance in place and then call ApplyCurrentFilter, which publishes
 * it again so that subscribers re-run the filter and HasAnyFilterActive is recomputed.
 */
using Tools;
using UniRx;
using UnityEngine;

public class KanjiRadicalFilterDataContainer : ReactivePropertyDataContainer<KanjiRadicalModelFitler>, IActiveFilter
{
    readonly ReactiveProperty<bool> _isActive = new ReactiveProperty<bool>(false);
    public IReadOnlyReactiveProperty<bool> HasAnyFilterActive => _isActive;

    public void Search(string content)
    {
        // Repeating the current search returns early and skips the republish; the input field
        // already passes lowercase text, which is the form the filter stores.
        if(Value.Search == content)
        {
            return;
        }

        Value.SetSearch(content);
        ApplyCurrentFilter();
    }

    public void ApplyCurrentFilter()
    {
        // The same instance is passed back with true as the second argument, because in-place
        // edits would otherwise leave the reference unchanged.
        SetValue(Value, true);
        // HasAnyFilterActive follows the filter's IsActive, which counts only the stroke-count
        // selection and ignores the search text.
        _isActive.Value = Value != null && Value.IsActive;
    }
}
