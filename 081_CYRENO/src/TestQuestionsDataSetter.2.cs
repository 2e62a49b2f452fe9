/*
 * Hands each non-null test from the sibling container to the question containers by position, so
 * container i gets question i.
 */
using UniRx;
using UnityEngine;


[RequireComponent(typeof(TestDataContainer))]
public class TestQuestionsDataSetter : MonoBehaviour
{
    [SerializeField, Tooltip("Ordered by question order")] 
    private TestQuestionDataContainer[] _questionDataContainers;

    private void Start()
    {
        GetComponent<TestDataContainer>().CurrentTest.Where(t => t != null).Subscribe(OnTestGenerated).AddTo(gameObject);
    }

    void OnTestGenerated(LanguageTest test)
    {
        var numberOfCoupleContainers = _questionDataContainers.Length;
        // Questions beyond the array are skipped and unused containers keep their old value; e.g.
        // five questions with three containers fills containers 0 to 2.
        for (int i = 0; i < test.TotalQuestions; i++)
        {
            if (i < numberOfCoupleContainers)
            {
                _questionDataContainers[i].SetValue(test.GetQuestion(i));
            }
        }
    }
}
