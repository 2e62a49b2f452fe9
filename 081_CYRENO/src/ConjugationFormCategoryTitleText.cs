/*
 * Renders a conjugation form category's title from the parent category container and ignores null
 * values. Any category other than the serialized _conjugationCategory shows its title, with
 * tooltip styling when it has a tooltip. The matching category instead appends the conjugable
 * entry's category name, or its type name when there is no category, read from an ancestor
 * dictionary entry container. A second subscription, held in a SerialDisposable, redraws the title
 * when that dictionary entry changes.
 */
using System;
using TextTools;
using UniRx;
using UnityEngine;

public class ConjugationFormCategoryTitleText : BasicText
{
    [SerializeField] private ConjugationFormCategory _conjugationCategory = null;

    private readonly SerialDisposable _dictionaryEntryDisposable = new SerialDisposable();

    private void Start()
    {
        _dictionaryEntryDisposable.AddTo(gameObject);

        GetComponentInParent<ConjugationFormCategoryDataContainer>().Property
            .Where(c => c != null)
            .Subscribe(RefreshView)
            .AddTo(gameObject);

    }

    private void RefreshView(ConjugationFormCategory category)
    {
        // Drops the previous dictionary subscription first, so switching to another category stops
        // dictionary-driven refreshes and repeated refreshes do not stack subscriptions.
        _dictionaryEntryDisposable.Disposable?.Dispose();

        if (category == _conjugationCategory)
        {
            var dictionary = GetComponentInParent<DictionaryEntryDataContainer>();

            if (dictionary != null)
            {
                // Skipping the value current at subscribe time avoids an immediate re-entry into
                // RefreshView, so only later dictionary entry changes trigger it.
                _dictionaryEntryDisposable.Disposable = dictionary.Property
                    .SkipLatestValueOnSubscribe()
                    .Subscribe(_ => RefreshView(category));
            }
        }

        SetText(GetText(category));
    }

    private string GetText(ConjugationFormCategory category)
    {
        if (category == _conjugationCategory)
        {
            return GetConjugationCategoryText(category);
        }

        return GetDefaultCategoryText(category);
    }

    private string GetDefaultCategoryText(ConjugationFormCategory category)
    {
        var text = (string)category.Title;

        if (category.HasTooltip)
        {
            text = text.WithStyle(TextStyle.Tooltip);
        }

        return text;
    }

    private string GetConjugationCategoryText(ConjugationFormCategory category)
    {
        var dictionaryEntryDataContainer = GetComponentInParent<DictionaryEntryDataContainer>();
        // Example: the title "Forms" with an entry whose conjugable category is named "godan"
        // gives "Forms | godan"; with no container, no entry or no conjugation, only the title is
        // returned.
        var conjugableEntryCategory = "";

        if (dictionaryEntryDataContainer != null)
        {
            var dictionaryEntry = dictionaryEntryDataContainer.Property.Value;
            if (dictionaryEntry != null && dictionaryEntry.HasConjugation())
            {
                if (dictionaryEntry.ConjugableEntry.Category != null) {
                    conjugableEntryCategory = " | " + dictionaryEntry.ConjugableEntry.Category.Name;
                }
                else {
                    conjugableEntryCategory = " | " + dictionaryEntry.ConjugableEntry.Type.Name;
                }
            }
        }

        return category.Title + conjugableEntryCategory;
    }

}
