/*
 * Opens the calligraphy popup for the parent container's current word. First it builds the
 * characters from that entry and stores them in the shared reactive variable.
 */
using UIFlow;
using UITools;
using JapaneseCalligraphy;
using Tools;
using UnityEngine;

public class OpenWordCalligraphyPopupButton : BasicButton
{
    [SerializeField] private UIScreen _wordCalligraphyPopup;
    [SerializeField] private CalligraphyCharactersReactiveVariable _characterVariable;
    private DictionaryEntryDataContainer _data;
    private void Awake()
    {
        _data = GetComponentInParent<DictionaryEntryDataContainer>();
    }
    protected override void ClickAction()
    {
        // The variable is set before Open, so the new characters are already in place when the
        // popup opens.
        _characterVariable.SetValue(CalligraphyCharactersWithIndex.FromWord(_data.Value));
        _wordCalligraphyPopup.Open();
    }
}
