/*
 * Shows the reading of the entry's word and deactivates this object when the reading matches the
 * word. Null entries are skipped, so the previous state stays.
 */
using UniRx;
using UnityEngine;

public sealed class DictionaryEntryReadingTextView : TextTools.BasicText
{
    void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
           .Property
           .Where(entry => entry != null)
           .Select(e => e.Word)
           .Subscribe(OnEntryChanged)
           .AddTo(gameObject);
    }

    private void OnEntryChanged(Japanese.JapaneseWord word)
    {
        gameObject.SetActive(!word.IsReadingSameAsWord);
        SetText(word.Reading);
    }
}
