/*
 * Gives up on the current question. Block-ordering answers go to the serialized
 * AnswerByBlocksDataContainer, and every other answer type goes to the parent TestDataContainer's
 * don't-know handling.
 */
using UITools;
using UnityEngine;

internal sealed class TestQuestionDontKnowButton : BasicButton
{
    [SerializeField] private AnswerByBlocksDataContainer _answerByBlockData;
    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected override void ClickAction()
    {
        // With no active question a click does nothing, which also avoids reading Answer from
        // null.
        if (_testData.CurrentQuestion.Value == null)
        {
            return;
        }

        if (_testData.CurrentQuestion.Value.Answer is QuestionAnswerByBlocks)
        {
            DontKnowForSentence();
        }
        else
        {
            DontKnow();
        }
    }

    private void DontKnowForSentence()
    {
        _answerByBlockData.DontKnowAnswer();
    }

    private void DontKnow()
    {
        GetComponentInParent<TestDataContainer>().DontKnowAnswerOfQuestion();
    }
}
