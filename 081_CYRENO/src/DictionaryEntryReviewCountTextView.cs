/*
 * Shows how many times the current entry has been reviewed, using a localized string in which
 * #VALUE is replaced by the saved word's history count. The subscription to the parent container's
 * entry lasts only from OnEnable to OnDisable. The text is cleared when there is no entry or no
 * learning data is saved under its key.
 */
using Localization;
using System;
using TextTools;
using UniRx;
using UnityEngine;

public class DictionaryEntryReviewCountTextView : BasicText
{
    private const string ReviewLocalizationKey = "DictionaryEntry/ReviewCount";


    private readonly SerialDisposable _disposable = new SerialDisposable();

    [SerializeField] private LearningWordsSaveDataHolder _learningWordData;

    private DictionaryEntryDataContainer _data;

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
        _data = GetComponentInParent<DictionaryEntryDataContainer>();
    }

    private void OnEnable()
    {
        // _data is set in Awake, which Unity runs before the first OnEnable, so it is ready here.
        // The SerialDisposable disposes any previous subscription when it is assigned a new one.
        _disposable.Disposable = _data.Property.Subscribe(RefreshView);
    }

    private void RefreshView(DictionaryEntry entry)
    {
        if (entry == null)
        {
            SetText("");
            return;
        }
        var word = _learningWordData.Get(entry.Key);
        if (word == null)
        {
            SetText("");
            return;
        }
        SetText(GetText(word));
    }

    private string GetText(WordToLearn word)
    {
        return new LocalizedString(ReviewLocalizationKey)
            .Replace("#VALUE", word.HistoryCount.ToString())
            .WithStyle(TextStyle.Meaning);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
