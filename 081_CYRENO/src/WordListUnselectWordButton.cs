/*
 * On click, clears the selected word in the nearest parent WordListDataContainer.
 */
using UITools;
using UnityEngine;

public class WordListUnselectWordButton : BasicButton
{
    private WordListDataContainer _wordData;

    private void Awake()
    {
        _wordData = GetComponentInParent<WordListDataContainer>();
    }

    protected override void ClickAction()
    {
        _wordData.UnSelectWord();
    }
}
