/*
 * Shows or hides this object depending on whether the entry in the parent container has saved
 * learning data whose learnt status includes the configured flag, and re-checks whenever that
 * entry changes.
 */
using System;
using UniRx;
using UnityEngine;

public class DictionaryEntryLearningStatustIndicatorDisplayer : MonoBehaviour, ILearningStatus
{
    [SerializeField] LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField] LearningStatus _status;

    public LearningStatus LearningStatus => _status;

    void Start()
    {
        // AddTo ends the subscription when this game object is destroyed.
        _ = GetComponentInParent<DictionaryEntryDataContainer>().Property.Subscribe(OnDictionaryEntryChanged).AddTo(gameObject);
    }

    void OnDictionaryEntryChanged(DictionaryEntry dictionaryEntry)
    {
        if (dictionaryEntry == null || dictionaryEntry.IsProperNoun())
        {
            Show(false);
            return;
        }

        var data = _wordsDueDate.Get(dictionaryEntry.Key);
        // HasFlag passes any status that contains every bit of _status, not only an exact match.
        var shouldShow = data != null && data.GetLearntStatus().HasFlag(_status);
        Show(shouldShow);
    }

    void Show(bool show) => gameObject.SetActive(show);
}
