/*
 * Logs a WordMistake analytics event with the word's text for each wrong answer in the sibling
 * test whose topic is a dictionary entry.
 */
using Analytics;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class WordsMistakesLogger : MonoBehaviour
{
    void Start()
    {
        GetComponent<TestDataContainer>().LastAnswer
            .Where(a => a != null)
            .Subscribe(OnQuestionAnswered).AddTo(gameObject);
    }

    private void OnQuestionAnswered(TestAnswer answer)
    {
        if (!answer.IsCorrect)
        {
            // Answers whose topic is anything other than a dictionary entry are not logged.
            if (answer.Topic is DictionaryEntry entry && entry != null)
            {
                OnWordMistakeMade(entry);
            }
        }
    }

    private void OnWordMistakeMade(DictionaryEntry entry)
    {
        AnalyticsManager.CurrentPlatform.LogEvent("WordMistake",entry.Word.Word);
    }
}
