/*
 * Displays the word of the parent container's entry, with furigana when _withFurigana is set, and
 * passes it through WithSpeaker when _withSpeaker is set. A null entry clears the text.
 */
using UniRx;
using UnityEngine;

public class DictionaryEntryWordTextView : TextTools.BasicText
{
    [SerializeField] private bool _withSpeaker;
    [SerializeField] private bool _withFurigana;

    void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
            .Property
            .Subscribe(OnEntryChanged)
            .AddTo(gameObject);
    }

    private void OnEntryChanged(DictionaryEntry entry)
    {
        if (entry == null)
        {
            SetText("");
            return;
        }
        string wordStr = entry.Word.ToDisplayString(_withFurigana, false);
        if (_withSpeaker)
        {
            wordStr = wordStr.WithSpeaker();
        }
        SetText(wordStr);
    }
}
