/*
 * Holds the dictionary entry shown by one word element. SetWord notifies subscribers even when the
 * same entry is set again.
 */
using UniRx;
using UnityEngine;

public class AssociationExerciceWordElementDataContainer : MonoBehaviour
{
    private readonly ReactiveProperty<DictionaryEntry> _dictionaryEntry = new ReactiveProperty<DictionaryEntry>();

    public IReadOnlyReactiveProperty<DictionaryEntry> DictionaryEntry => _dictionaryEntry;

    public void SetWord(DictionaryEntry dictionaryEntry)
    {
        _dictionaryEntry.SetValueAndForceNotify(dictionaryEntry);
    }
}
