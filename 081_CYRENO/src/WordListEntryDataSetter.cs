/*
 * Copies the list's selected word, including null, into the DictionaryEntryDataContainer on this
 * GameObject, so views under it show the current selection.
 */
using UniRx;
using UnityEngine;


[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class WordListEntryDataSetter : MonoBehaviour
{
    private DictionaryEntryDataContainer _dictionaryEntryData;

    private void Awake()
    {
        _dictionaryEntryData = GetComponent<DictionaryEntryDataContainer>();
        GetComponentInParent<WordListDataContainer>().SelectedWord
            .Subscribe(word => { _dictionaryEntryData.SetValue(word, true); })
            .AddTo(gameObject);
    }
}
