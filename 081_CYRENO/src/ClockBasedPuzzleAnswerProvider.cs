/*
 * Supplies the player's answer for the current clock puzzle as a string. In typed mode it returns
 * the trimmed virtual keyboard text. Otherwise it turns the six digit containers into a TimeSpan
 * and formats it through the puzzle's GenerateTimeAnswer, so the string has the same shape that
 * IsCorrect compares against.
 */
using InputSystemTools.VirtualKeyboards;
using Puzzles;
using System;
using Tools;
using Tools.Interfaces;
using UnityEngine;

public class ClockBasedPuzzleAnswerProvider : MonoBehaviour, IAnswer
{
    [SerializeField]
    private PuzzleReactiveVariable _currentPuzzle;

    [SerializeField]
    private VirtualKeyboardInputData _virtualKeyboardData;

    [Header("House / Minutes Containers")]
    [SerializeField] private ReactiveIntDataContainer _hours_10;
    [SerializeField] private ReactiveIntDataContainer _hours_1;
    [SerializeField] private ReactiveIntDataContainer _minutes_10;
    [SerializeField] private ReactiveIntDataContainer _minutes_1;
    [SerializeField] private ReactiveIntDataContainer _seconds_10;
    [SerializeField] private ReactiveIntDataContainer _seconds_1;

    public string GetAnswer()
    {
        IClockPuzzle puzzle = GetPuzzle();

        if (puzzle == null)
        {
            // No current puzzle, or one that is not an IClockPuzzle, yields an empty answer.
            return "";
        }

        if (puzzle.ShouldWriteTimeText)
        {
            return _virtualKeyboardData.Value.Trim();
        }

        TimeSpan answerTime = GetAnsweredTime();
        return puzzle.GenerateTimeAnswer(answerTime);
    }

    private TimeSpan GetAnsweredTime()
    {
        // Each pair holds a tens digit and a ones digit, as written by
        // ClockBasedPuzzleClockInitializer.InitTimeContainers.
        return TimeTools.TimeUtils.GetTimeFromHoursMinutesAndSecondsDecimals(
            _hours_10.Value, _hours_1.Value,
            _minutes_10.Value, _minutes_1.Value,
            _seconds_10.Value, _seconds_1.Value);
    }

    private IClockPuzzle GetPuzzle()
    {
        return _currentPuzzle.Value as IClockPuzzle;
    }
}
