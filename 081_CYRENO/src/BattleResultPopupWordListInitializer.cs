/*
 * Each time the screen of the sibling displayer enters the stack, fills the word list with the
 * dictionary entries answered in the test. If there is no test result, the list is set to empty.
 */
using System.Linq;
using UIFlow;
using UniRx;
using UnityEngine;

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
		(from isOpened in GetComponent<UIScreenDisplayer>().Screen.IsInStack
			where isOpened
			select isOpened).Subscribe(delegate
		{
			InitWordList();
		}).AddTo(base.gameObject);
	}

	private void InitWordList()
	{
		if (_testData.TestResult.Value == null)
		{
			_wordListData.SetWordList(new DictionaryEntry[0]);
			return;
		}
		DictionaryEntry[] dictionaryEntries = GetDictionaryEntries(_testData.TestResult.Value.AnsweredTopics);
		_wordListData.SetWordList(dictionaryEntries);
	}

	private DictionaryEntry[] GetDictionaryEntries(ITestTopic[] topics)
	{
		// Answered topics that are not dictionary entries are skipped, and the entries keep their
		// answered order.
		return (from t in topics
			where t is DictionaryEntry
			select t).Cast<DictionaryEntry>().ToArray();
	}
}
