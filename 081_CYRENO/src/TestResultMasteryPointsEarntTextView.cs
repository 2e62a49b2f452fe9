/*
 * Shows the mastery points newly earned in a test and refreshes on each test result value. It
 * shows either the number alone with a plus sign, or a localized sentence with "#VALUE" replaced
 * by the number.
 */
using Localization;
using TextTools;
using UniRx;
using UnityEngine;

public class TestResultMasteryPointsEarntTextView : BasicText
{
	private const string LocalizationKey = "Screen/Book/TestSummary/MasteryPointsEarnt";

	[SerializeField]
	private LearningWordsSaveDataHolder _wordsDueDate;

	[SerializeField]
	private bool _onlyNumber;

	protected virtual IReadOnlyReactiveProperty<LanguageTestResult> GetLanguageTestResultProperty()
	{
		return GetComponentInParent<TestDataContainer>().TestResult;
	}

	private void Start()
	{
		GetLanguageTestResultProperty().Subscribe(RefreshTextView).AddTo(base.gameObject);
	}

	private void RefreshTextView(LanguageTestResult languageTestResult)
	{
		SetText(GetText(languageTestResult));
	}

	private string GetText(LanguageTestResult languageTestResult)
	{
		int newMasteryPointsEarnt = GetNewMasteryPointsEarnt(languageTestResult);
		if (_onlyNumber)
		{
			// In number-only mode zero shows nothing, while sentence mode still shows 0.
			if (newMasteryPointsEarnt != 0)
			{
				return $"+{newMasteryPointsEarnt}";
			}
			return "";
		}
		return new LocalizedString("Screen/Book/TestSummary/MasteryPointsEarnt").Replace("#VALUE", GetNewMasteryPointsEarnt(languageTestResult).ToString());
	}

	private int GetNewMasteryPointsEarnt(LanguageTestResult languageTestResult)
	{
		// A null result counts as zero points.
		if (languageTestResult == null)
		{
			return 0;
		}
		int num = 0;
		ITestTopic[] answeredTopics = languageTestResult.AnsweredTopics;
		foreach (ITestTopic testTopic in answeredTopics)
		{
			if (testTopic is DictionaryEntry entry)
			{
				WordToLearn wordToLearn = _wordsDueDate.Get(entry.Key);
				if (wordToLearn != null && wordToLearn.RecentlyEarntMasteryPoint())
				{
					// Adds the current GetMaxedMasteryPoints value minus the previous one, so a
					// word going from 2 to 4 adds 2.
					int num2 = wordToLearn.GetMaxedMasteryPoints(isPrevious: false) - wordToLearn.GetMaxedMasteryPoints(isPrevious: true);
					num += num2;
				}
			}
		}
		return num;
	}
}
