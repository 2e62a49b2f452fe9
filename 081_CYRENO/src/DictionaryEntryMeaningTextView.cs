/*
 * Writes the meaning of the parent container's entry, including notes when _withNotes is set. The
 * text is cleared when the entry is null.
 */
using UniRx;
using UnityEngine;

public class DictionaryEntryMeaningTextView : TextTools.BasicText
{
    [SerializeField] private bool _withNotes = true;


    void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
            .Property
            .Subscribe(OnEntryChanged)
            .AddTo(gameObject);
    }

    private void OnEntryChanged(DictionaryEntry entry)
    {
        string meaningStr = "";
        if (entry != null)
        {
            meaningStr = entry.GetMeaning(_withNotes, false, true);
        }
        SetText(meaningStr);
    }
}
