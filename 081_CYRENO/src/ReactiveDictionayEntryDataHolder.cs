/*
 * An asset holding a reactive dictionary entry that starts as null and is exposed as read-only.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/Dictionary Entry")]
public class ReactiveDictionayEntryDataHolder : ScriptableObject
{
    private ReactiveProperty<DictionaryEntry> _dictionaryEntry = new(null);
    public IReadOnlyReactiveProperty<DictionaryEntry> DictionaryEntry => _dictionaryEntry;

    public void SetValue(DictionaryEntry dictionaryEntry)
    {
        // SetValueAndForceNotify notifies subscribers even when the same entry is set again, which
        // plain value assignment would skip.
        _dictionaryEntry.SetValueAndForceNotify(dictionaryEntry);
    }

}
