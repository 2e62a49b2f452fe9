/*
 * Shows an indicator only when the current entry's saved learning data reports a recently earned
 * mastery point and its maxed mastery points have risen.
 */
using UITools;
using UniRx;
using UnityEngine;

public class DictionaryEntryMasteryLevelChangedIndicatorView : WidgetWithContent
{
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
    private void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
        .Property
        .Subscribe(OnDictionaryEntryChanged)
        .AddTo(gameObject);
    }

    private void OnDictionaryEntryChanged(DictionaryEntry entry)
    {
        // A null entry returns without touching visibility, so the previous state stays.
        if (entry == null)
        {
            return;
        }
        var data = _wordsDueDate.Get(entry.Key);
        if (data == null || !data.RecentlyEarntMasteryPoint())
        {
            Show(false);
            return;
        }
        // This compares the current maxed points with the value returned when true is passed. For
        // example, 3 and 2 give a diff of 1, and the indicator shows; equal values give 0, and it
        // hides.
        int diff = data.GetMaxedMasteryPoints() - data.GetMaxedMasteryPoints(true);
        Show(diff > 0);
    }
}
