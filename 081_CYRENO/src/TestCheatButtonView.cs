/*
 * Debug shortcut that answers the active question with its first answer, passing true as the flag,
 * and then advances; with no active question a click does nothing.
 */
using UITools;
using UnityEngine;

public class TestCheatButtonView : BasicButton
{
    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected override void ClickAction()
    {
        if (_testData.CurrentQuestion.Value != null)
        {
            _testData.AnswerCurrentQuestion(_testData.CurrentQuestion.Value.Answer.GetFirstAnswer(), true);
            _testData.GoToNextQuestion();
        }
    }
}
