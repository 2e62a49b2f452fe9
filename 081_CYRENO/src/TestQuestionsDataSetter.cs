/*
 * Hands each non-null generated test's questions to the serialized question containers, matched by
 * index.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(TestDataContainer))]
public class TestQuestionsDataSetter : MonoBehaviour
{
    [SerializeField, Tooltip("Ordered by question order")]
    private TestQuestionDataContainer[] _questionDataContainers;
    void Start()
    {
        var testData = GetComponent<TestDataContainer>();

        testData.CurrentTest.Where(t => t != null).Subscribe(OnTestGenerated).AddTo(gameObject);
    }

    private void OnTestGenerated(LanguageTest test)
    {
        int questionCount = _questionDataContainers.Length;

        // Fills as many containers as the smaller count allows. Example: 5 questions and 3
        // containers fill indices 0 to 2; with 2 questions, the third container keeps its old
        // value.
        for (int i = 0; i < test.TotalQuestions; i++)
        {
            if (i >= questionCount)
            {
                break;
            }
            
            _questionDataContainers[i].SetValue(test.GetQuestion(i));
        }
    }
}
