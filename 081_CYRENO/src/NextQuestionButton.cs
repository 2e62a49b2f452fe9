/*
 * Button that asks the parent TestDataContainer, cached in Awake, to move to the next question
 * when clicked.
 */
using UITools;
using UnityEngine;

public class NextQuestionButton : BasicButton
{
    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected override void ClickAction()
    {
        _testData.GoToNextQuestion();
    }

}
