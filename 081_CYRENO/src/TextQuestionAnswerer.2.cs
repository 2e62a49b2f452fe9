/*
 * When triggered, makes the parent question the current question of the parent test, then answers
 * it with the sibling string container's value. Without a question it does nothing.
 */
using Tools;
using UnityEngine;

[RequireComponent(typeof(ReactiveStringDataContainer))]
public class TextQuestionAnswerer : MonoBehaviour, ITriggerable
{

    TestQuestionDataContainer _testQuestionData;
    TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
        _testQuestionData = GetComponentInParent<TestQuestionDataContainer>();
    }

    public bool HasNoEffect()
    {
        return false;
    }

    public void Trigger(GameObject source)
    {
        if (_testQuestionData.Value == null)
        {
            return;
        }
        _testData.SetQuestion(_testQuestionData.Value);
        // The string is read at trigger time, so the answer uses whatever value the container
        // holds at that moment.
        _testQuestionData.Value.AnswerQuestion(GetComponent<ReactiveStringDataContainer>().Value);
    }
}
