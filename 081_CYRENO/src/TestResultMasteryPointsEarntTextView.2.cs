/*
 * Shows the mastery points gained in the latest test result and updates with each result the
 * property emits. The text is either the number alone with a plus sign or a localized sentence
 * with #VALUE replaced.
 */
using UnityEngine;
using UniRx;
using TextTools;
using Localization;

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
        GetLanguageTestResultProperty()
            .Subscribe(RefreshTextView)
            .AddTo(gameObject);
    }

    private void RefreshTextView(LanguageTestResult languageTestResult)
    {
        SetText(GetText(languageTestResult));
    }

    private string GetText(LanguageTestResult languageTestResult)
    {
        int points = GetNewMasteryPointsEarnt(languageTestResult);

        if (_onlyNumber)
        {
            // Zero points, which includes a null result, give an empty string in number-only mode.
            return points != 0 ? $"+{points}" : "";
        }

        return new LocalizedString(LocalizationKey)
            .Replace("#VALUE", GetNewMasteryPointsEarnt(languageTestResult).ToString());
    }

    private int GetNewMasteryPointsEarnt(LanguageTestResult languageTestResult)
    {
        if(languageTestResult == null)
        {
            return 0;
        }

        // Only dictionary entries whose word is found in the saved learning data and has recently
        // earned a mastery point add to the sum.
        int sum = 0;
        foreach(ITestTopic topic in languageTestResult.AnsweredTopics)
        {
            if(topic is DictionaryEntry dict)
            {
                WordToLearn word = _wordsDueDate.Get(dict.Key);

                if(word != null && word.RecentlyEarntMasteryPoint())
                {
                    // Example: GetMaxedMasteryPoints(false) of 5 and GetMaxedMasteryPoints(true)
                    // of 3 add 2 to the sum.
                    int earnt = word.GetMaxedMasteryPoints(false) - word.GetMaxedMasteryPoints(true);
                    sum += earnt;
                }
            }
        }

        return sum;
    }
}
