/*
 * When triggered, answers the parent container's question with the sibling string value. The
 * question is first set on the parent test, then answered; a null question does nothing.
 */
using Tools;
using UnityEngine;

[RequireComponent(typeof(ReactiveStringDataContainer))]
public class TextQuestionAnswerer : MonoBehaviour, ITriggerable
{
    private TestQuestionDataContainer _testQuestionData;
    private TestDataContainer _testData;
    
    void Awake()
    {        
        _testData = GetComponentInParent<TestDataContainer>();
        _testQuestionData = GetComponentInParent<TestQuestionDataContainer>();
    }
    
    public bool HasNoEffect()
    {
        // Always false, so the trigger is never reported as having no effect.
        return false;
    }

    public void Trigger(GameObject source)
    {
        if (_testQuestionData.Value == null)
        {
            return;
        }
        _testData.SetQuestion(_testQuestionData.Value);
        _testQuestionData.Value.AnswerQuestion(GetComponent<ReactiveStringDataContainer>().Value);
    }
}
