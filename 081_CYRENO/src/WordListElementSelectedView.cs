/*
 * Highlights a list element when its entry is the selected word. It combines the element's own
 * entry with the parent list's selection, then toggles an effect object and bold text.
 */
using TMPro;
using UniRx;
using UnityEngine;


public class WordListElementSelectedView : MonoBehaviour
{
    [SerializeField] private TMP_Text _text;
    [SerializeField] private GameObject _selectedEffect;

    private void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>().Property
            .CombineLatest(GetComponentInParent<WordListDataContainer>().SelectedWord,
                (entry, selectedEntry) => entry != null && selectedEntry != null && entry == selectedEntry)
            .Subscribe(Select)
            .AddTo(gameObject);
    }

    private void Select(bool select)
    {
        _selectedEffect.SetActive(select);
        _text.fontStyle = select ? FontStyles.Bold : FontStyles.Normal;
    }
}
