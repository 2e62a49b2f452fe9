/*
 * Lists the discovered synonyms of the parent container's entry as comma-separated display
 * strings. The content object is hidden when the entry is null, has no synonym keys, or has none
 * that are discovered.
 */
using System.Linq;
using Tools;
using Japanese;
using TMPro;
using UnityEngine;
using UniRx;

public class DictionaryEntrySynonymsView : MonoBehaviour
{
    [SerializeField] private WordsSavedDataHolder _wordsSaveData;
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private GameObject _content;
    [SerializeField] private TMP_Text _text;


    void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
            .Property
            .Subscribe(OnModelChanged)
            .AddTo(gameObject);
    }

    private void OnModelChanged(DictionaryEntry entry)
    {
        if (entry == null || entry.SynonymKeys.IsNullOrEmpty())
        {
            Hide();
            return;
        }
        // Undiscovered keys are removed before the dictionary lookup. For keys a, b and c where
        // only b is discovered, the text shows just b's display form.
        var synonyms = entry.SynonymKeys
            .Where(_wordsSaveData.IsDiscovered)
            .Select(_dictionary.Get)
            .ToArray();
        if (synonyms.IsNullOrEmpty())
        {
            Hide();
            return;
        }
        Show();
        var displayStr = string.Join(", ",
            synonyms.Select(GetEntryString));
        _text.text = displayStr;
    }

    private string GetEntryString(DictionaryEntry entry)
    {
         // Furigana is requested, so each synonym is shown with its reading.
         return entry.ToDisplayString(true, false);
    }

    private void Show()
    {
        _content.SetActive(true);
    }

    private void Hide()
    {
        _content.SetActive(false);
    }
}
