/*
 * Stores the parent container's current entry in the shared variable, then opens the word details
 * screen.
 */
using UIFlow;
using UITools;
using UnityEngine;

public class OpenWordMoreInfoPopupButton : BasicButton
{
    [SerializeField] private UIScreen _wordPopupScreen;
    [SerializeField] private DictionaryEntryVariable _currentWord;
    private DictionaryEntryDataContainer _data;
    private void Awake()
    {
        _data = GetComponentInParent<DictionaryEntryDataContainer>();
    }
    protected override void ClickAction()
    {
        // The entry is stored before Open, so the screen opens with the current word already set.
        _currentWord.SetValue(_data.Value);
        _wordPopupScreen.Open();
    }
}
