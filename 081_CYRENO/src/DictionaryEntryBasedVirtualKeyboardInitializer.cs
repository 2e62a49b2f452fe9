/*
 * Rebuilds the virtual kana keyboard keys from the reading of the parent container's current
 * dictionary entry each time that entry changes.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(VirtualKanaKeyboardKeysInitialiser))]
public class DictionaryEntryBasedVirtualKeyboardInitializer : MonoBehaviour
{
    private VirtualKanaKeyboardKeysInitialiser _initializer;

    private void Awake()
    {
        _initializer = GetComponent<VirtualKanaKeyboardKeysInitialiser>();
        // The subscription lives as long as the GameObject. Null entries are filtered out, so
        // clearing the entry leaves the keyboard as it was.
        GetComponentInParent<DictionaryEntryDataContainer>()
        .Property
        .Where(d => d != null)
        .Subscribe(OnDictionaryEntryChanged)
        .AddTo(gameObject);
    }

    private void OnDictionaryEntryChanged(DictionaryEntry entry)
    {
        _initializer.Init(entry.Word.Reading);
    }

}
