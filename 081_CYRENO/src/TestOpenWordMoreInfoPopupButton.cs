/*
 * On click, copies the word under test into the shared dictionary-entry variable, passing false,
 * and only then opens the word popup screen.
 */
using UIFlow;
using UITools;
using UnityEngine;

public class TestOpenWordMoreInfoPopupButton : BasicButton
{
    [SerializeField] private UIScreen _wordPopupScreen;
    [SerializeField] private DictionaryEntryVariable _currentWord;

    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected override void ClickAction()
    {
        _currentWord.SetValue(_testData.CurrentTestedWord, false);
        _wordPopupScreen.Open();
    }
}
