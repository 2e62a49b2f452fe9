/*
 * Records review results for the words in the current test, then saves them once. Each dictionary
 * entry is updated at most once, as a success only if its question had no wrong answers.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class TestElementsDueDateUpdater : MonoBehaviour
{
    [SerializeField]
    private LearningWordsSaveDataHolder _wordsDueDate;

    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponent<TestDataContainer>();
    }

    public void UpdateDueDateOfTestedElements()
    {
        HashSet<string> alreadyUpdated = new HashSet<string>();

        // Questions with the most wrong answers come first. When the same word appears in several
        // questions, a failed question therefore decides the result.
        foreach (var question in _testData.CurrentTest.Value.GetQuestions().OrderByDescending(q => q.WrongAnswerCount))
        {
            if (question.Topic is DictionaryEntry entry)
            {
                // A question counts only if it was answered or got at least one wrong answer;
                // untouched questions leave the word unchanged.
                if (question.IsAlreadyAnswered || question.WrongAnswerCount != 0)
                {
                    if (!alreadyUpdated.Contains(entry.Key))
                    {
                        bool success = question.WrongAnswerCount == 0;
                        _wordsDueDate.NotifySuccess(entry.Key, success, false);
                        alreadyUpdated.Add(entry.Key);
                    }
                }
            }
        }

        _wordsDueDate.Save();
    }
}
