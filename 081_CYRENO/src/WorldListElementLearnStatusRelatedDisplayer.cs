using UITools;
using UniRx;
using UnityEngine;


/// <summary>
/// Shows or hides a list element based on whether the entry's learning status, read from saved
/// learning data, equals the configured _status. _show inverts the rule, and proper nouns are
/// always hidden.
/// </summary>
public class WorldListElementLearnStatusRelatedDisplayer : WidgetWithContent
{
    [SerializeField] private LearningStatus _status;
    [SerializeField] private bool _show = true;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;

    private void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>().Property
            .Subscribe(OnDictionaryEntryChanged)
            .AddTo(gameObject);
    }

    private void OnDictionaryEntryChanged(DictionaryEntry dictionaryEntry)
    {
        // A null entry leaves the current visibility unchanged.
        if (dictionaryEntry == null) return;
        var learningStatus = _wordsDueDate.GetLearningStatus(dictionaryEntry.Key);
        // The status is compared with ==, so a combined flag value matches only when every flag is
        // the same.
        var show = (learningStatus == _status && _show || learningStatus != _status && !_show) &&
                   !dictionaryEntry.IsProperNoun();
        Show(show);
    }
}
