/*
 * Shows the short definition of the parent container's entry and deactivates this object when the
 * entry has none. Null entries are skipped and leave the previous state.
 */
using UniRx;

public sealed class DictionaryEntryShortDefinitionTextView : TextTools.BasicText
{
    void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
           .Property
           .Where(entry => entry != null)
           .Subscribe(OnEntryChanged)
           .AddTo(gameObject);
    }

    private void OnEntryChanged(DictionaryEntry entry)
    {
        gameObject.SetActive(entry.ShortDefinition != null);
        if (entry.ShortDefinition != null)
        {
            SetText(entry.ShortDefinition);
        }
    }
}
