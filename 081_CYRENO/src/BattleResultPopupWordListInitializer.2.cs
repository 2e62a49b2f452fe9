/*
 * Fills the sibling word list each time the sibling screen enters the stack. The list holds the
 * dictionary entries found among the current test result's answered topics.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UIFlow;

[RequireComponent(typeof(WordListDataContainer))]
[RequireComponent(typeof(UIScreenDisplayer))]
public class BattleResultPopupWordListInitializer : MonoBehaviour
{
    private WordListDataContainer _wordListData;
    private TestDataContainer _testData;
        
    private void Awake()
    {
        _wordListData = GetComponent<WordListDataContainer>();
        _testData = GetComponentInParent<TestDataContainer>();

        GetComponent<UIScreenDisplayer>().Screen.IsInStack
            .Where(isOpened => isOpened)
            .Subscribe(_ => InitWordList())
            .AddTo(gameObject);
    }

    private void InitWordList()
    {
        // With no test result, the list is set to empty so that words from an earlier result do
        // not remain.
        if(_testData.TestResult.Value == null)
        {
            _wordListData.SetWordList(new DictionaryEntry[0]);
            return;
        }

        ITestTopic[] topics = _testData.TestResult.Value.AnsweredTopics;
        _wordListData.SetWordList(GetDictionaryEntries(topics));
    }

    private DictionaryEntry[] GetDictionaryEntries(ITestTopic[] topics)
    {
        // Topics that are not dictionary entries are dropped, and the rest keep their order.
        return topics
            .Where(t => t is DictionaryEntry)
            .Cast<DictionaryEntry>()
            .ToArray();
    }    
}
