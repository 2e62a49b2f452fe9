/*
 * Shows this widget only when the dictionary entry in the parent container belongs to a word that
 * recently earned a mastery point, and hides it for a null entry or any other word.
 */
using System;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

public class DictionaryEntryReviewProgressDisplayer : WidgetWithContent
{
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDates;
    [SerializeField] private SRSData _srsData;

    void Start()
    {
        // Needs a DictionaryEntryDataContainer on this object or a parent. The subscription lasts
        // until the game object is destroyed.
        GetComponentInParent<DictionaryEntryDataContainer>()
            .Property.Subscribe(OnDictionaryEntryChanged).AddTo(gameObject);
    }

    private void OnDictionaryEntryChanged(DictionaryEntry entry)
    {
        if (entry == null)
        {
            Show(false);
            return;
        }

        Show(ShouldShow(_wordsDueDates.Get(entry.Key)));
    }

    private bool ShouldShow(WordToLearn word)
    {
        // Entries with no learning record hide the widget.
        if (word == null) return false;


        return word.RecentlyEarntMasteryPoint();
    }
}
