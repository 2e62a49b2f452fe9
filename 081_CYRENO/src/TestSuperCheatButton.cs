/*
 * Debug shortcut that runs through the rest of the current test. Each pass answers the current
 * question with its first answer, takes the test's next question and sets it. The loop stops when
 * every question is answered or no next question exists, and GoToNextQuestion is then called once.
 */
using UITools;
using UnityEngine;

public class TestSuperCheatButton : BasicButton
{
    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected override void ClickAction()
    {
        PassAllTheTest();
    }


    private void PassAllTheTest()
    {
        LanguageTest test = _testData.CurrentTest.Value;
        while (!test.AreAllQuestionsAnswered())
        {
            if (_testData.CurrentQuestion.Value != null)
            {
                _testData.AnswerCurrentQuestion(_testData.CurrentQuestion.Value.Answer.GetFirstAnswer(), false);
            }

            TestQuestion question = _testData.CurrentTest.Value.NextQuestion();
            if (question == null)
            {
                break;
            }

            _testData.SetQuestion(question);
        }

        _testData.GoToNextQuestion();
    }
}
