/*
 * Makes the test move to the next question automatically only after a correct answer.
 */
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class BattleGoToNextQuestionAutoStarter : MonoBehaviour, ITestGoToNextQuestionAutoSkipper
{
    bool ITestGoToNextQuestionAutoSkipper.ShouldGoToNextQuestionAuto(bool isCorrectAnswer)
    {
        return isCorrectAnswer;
    }
}
