/*
 * Holds a finished test's result and fills the word list on this object with the answered topics
 * that are dictionary entries, dropping other topic kinds.
 */
using System.Linq;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(WordListDataContainer))]
public class TestSummaryDataContainer : MonoBehaviour
{
	private WordListDataContainer _wordListDataContainer;

	public IReadOnlyReactiveProperty<LanguageTestResult> TestResult => _testResult;
	private readonly ReactiveProperty<LanguageTestResult> _testResult = new();

	private void Awake()
	{
		_wordListDataContainer = GetComponent<WordListDataContainer>();
	}

	public void SetResult(LanguageTestResult result)
	{
		_testResult.Value = result;

		_wordListDataContainer.SetWordList(GetDictionaryEntries(result.AnsweredTopics));
	}

	private DictionaryEntry[] GetDictionaryEntries(ITestTopic[] topics)
	{
		return topics.Where(t => t is DictionaryEntry).Cast<DictionaryEntry>().ToArray();
	}
}
