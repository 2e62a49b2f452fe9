/*
 * Debug shortcut that walks the current test like the super-cheat loop but with no final
 * GoToNextQuestion. A question not yet answered gets a fixed literal string, and one with
 * IsAlreadyAnswered set gets its first answer.
 */
using UITools;
using UnityEngine;

public class TestSuperFailButton : BasicButton
{
    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected override void ClickAction()
    {
        FailAllTheTestAndThenPassAllTheTest();
    }


    private void FailAllTheTestAndThenPassAllTheTest()
    {
        LanguageTest test = _testData.CurrentTest.Value;
        while (!test.AreAllQuestionsAnswered())
        {
            TestQuestion question = _testData.CurrentQuestion.Value;
            if (question != null)
            {
                // A question served again after its first pass therefore gets its first answer;
                // the loop ends once the test reports all questions answered or NextQuestion
                // returns null.
                if (question.IsAlreadyAnswered)
                {
                    _testData.AnswerCurrentQuestion(question.Answer.GetFirstAnswer(), false);
                }
                else
                {
                    _testData.AnswerCurrentQuestion("nimportequoi", false);
                }
            }

            TestQuestion nextQuestion = _testData.CurrentTest.Value.NextQuestion();
            if (nextQuestion == null)
            {
                break;
            }
            
            _testData.SetQuestion(nextQuestion);
        }
    }
}
