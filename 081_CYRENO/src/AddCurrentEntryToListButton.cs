/*
 * A button that adds the entry shown by its parent data container to the nearest parent entry
 * list, or removes it from that list when _remove is set.
 */
using UITools;
using UnityEngine;

public class AddCurrentEntryToListButton : BasicButton
{
    /// <summary>
    /// Lets one component serve as either the add button or the remove button, chosen per instance
    /// in the inspector.
    /// </summary>
    [SerializeField] private bool _remove;
    private DictionaryEntryDataContainer _data;
    private void Awake()
    {
        _data = GetComponentInParent<DictionaryEntryDataContainer>();
    }
    protected override void ClickAction()
    {
        var entry = _data.Value;
        // With no current entry, a click does nothing.
        if (entry == null)
        {
            return;
        }
        // The list container is looked up on every click instead of being cached.
        var list = GetComponentInParent<DictionaryEntryListDataContainer>();
        if (_remove)
        {
            list.Remove(entry);
            return;
        }
        list.Add(entry);
    }
}
