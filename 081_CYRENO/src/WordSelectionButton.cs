/*
 * Selects this element's dictionary entry in the parent word list on click. With _allowUnselect,
 * clicking the already selected entry clears the selection instead.
 */
using UIFlow;
using UITools;
using UnityEngine;


public class WordSelectionButton : BasicButton
{
    [SerializeField] private bool _allowUnselect;
    
    private DictionaryEntryDataContainer _dictionaryEntryData;
    private WordListDataContainer _data;

    protected override void Start()
    {
        base.Start();
        _data = GetComponentInParent<WordListDataContainer>();
        _dictionaryEntryData = GetComponentInParent<DictionaryEntryDataContainer>();
    }

    protected override void ClickAction()
    {
        if (_allowUnselect && _data.SelectedWord.Value == _dictionaryEntryData.Value)
            _data.SelectWord(null);
        else
            _data.SelectWord(_dictionaryEntryData.Value);
    }
}
