/*
 * Fills a fixed set of tag slots from the current dictionary entry's tags, and hides the whole
 * container when the entry is null.
 */
using UITools;
using UniRx;
using UnityEngine;


public class DictionaryEntryTagContainerView : WidgetWithContent
{
    [SerializeField] private WordTagDataContainer[] _tagData;

    private void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>().Property
            .Subscribe(OnDataChanged)
            .AddTo(gameObject);
    }

    private void OnDataChanged(DictionaryEntry entry)
    {
        if (entry == null)
        {
            Show(false);
            return;
        }

        var tagCount = entry.Tags.Length;
        Show(true);

        // Slot i is active only while i is below the tag count. With 5 slots and 3 tags, slots 0
        // to 2 get values and slots 3 and 4 are hidden. Tags beyond the last slot are not shown.
        var index = 0;
        foreach (var item in _tagData)
        {
            item.gameObject.SetActive(index < tagCount);
            if (index < tagCount)
            {
                item.SetValue(entry.Tags[index], false);
            }

            ++index;
        }
    }
}
