/*
 * Clock puzzle asset built from two configured times. In writing mode, the answer must match one
 * of the accepted time texts exactly. Otherwise, the default text is shown as the puzzle text and
 * the answer must equal the second clock time in "hh:mm:ss" form. The init time decides whether
 * the answering clock starts at a set or zero time, or already shows the answer.
 */
using System;
using System.Linq;
using Tools;
using TimeTools;
using UnityEngine;

/// <summary>
/// This puzzle displays a first clock time, and asks players to give the second clock time as answer.
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Puzzles/Clock Duration Based Puzzle")]
public class ClockDurationBasedPuzzleData
    : Puzzles.PuzzleData, IClockPuzzle, Puzzles.IPuzzleText
{
    [Serializable]
    private class TimeData
    {
        public int Hours;
        public int Minutes;
        public int Seconds;

        public TimeSpan GetTime() => TimeUtils.GetTime(Hours, Minutes, Seconds);
    }

    [SerializeField]
    private TimeData _firstClock;

    [SerializeField]
    private TimeData _secondClock;

    [SerializeField]
    private Optional<TimeData> _initTimeForSecondClock;

    [SerializeField, Tooltip("If false, should guess the time from writting")]
    private bool _shouldWriteTime;

    [SerializeField, Tooltip("The possible time written answers")]
    private string[] _timeTexts;

    public string[] TimeTexts => _timeTexts;

    /// <summary>
    /// This throws if _timeTexts is empty, and InitKeyboard needs at least one text as well.
    /// </summary>
    public string DefaultTimeText => _timeTexts[0];

    /// <summary>
    /// In writing mode no text is shown; the player produces the text instead.
    /// </summary>
    public GameText PuzzleText
        => ShouldWriteTimeText
        ? null
        : GameText.FromText(DefaultTimeText);

    public bool ShouldWriteTimeText => _shouldWriteTime;

    /// <summary>
    /// Seconds count as used if either clock has a non-zero seconds field.
    /// </summary>
    public bool HasSeconds => _firstClock.Seconds > 0 || _secondClock.Seconds > 0;

    public string GetFirstClockText()
    {
        TimeSpan firstClockTime = _firstClock.GetTime();
        // "hh" prints only the hour component, so whole days are dropped. For example, 1 h 5 min
        // prints "01:05", or "01:05:00" when HasSeconds is true.
        return firstClockTime.ToString(HasSeconds ? @"hh\:mm\:ss" : @"hh\:mm");
    }

    public override bool IsCorrect(string answer)
    {
        if (ShouldWriteTimeText)
        {
            // This is an exact, case-sensitive match against every accepted text.
            return TimeTexts.Contains(answer);
        }
        else
        {
            Debug.Log("Check: " + answer + ", should be: " + GenerateTimeAnswer(GetAnswerTime()));
            // The expected form is always "hh:mm:ss", even when HasSeconds is false.
            return answer == GenerateTimeAnswer(GetAnswerTime());
        }
    }

    public TimeSpan GetAnswerTime()
    {
        return _secondClock.GetTime();
    }

    public TimeSpan GenerateClockInitTime()
    {
        // The cast is needed because ShouldGuessTime is a default interface member, reachable only
        // through IClockPuzzle.
        if (((IClockPuzzle)this).ShouldGuessTime)
        {
            if (_initTimeForSecondClock.Enabled)
            {
                return _initTimeForSecondClock.Value.GetTime();
            }
            else
            {
                // With no init time enabled, the clock starts at zero.
                return TimeSpan.FromSeconds(0);
            }
        }
        else
        {
            // In writing mode, the clock starts already showing the answer time.
            return _secondClock.GetTime();
        }
    }

    public string GenerateTimeAnswer(TimeSpan timeSpan)
    {
        return timeSpan.ToString(@"hh\:mm\:ss");
    }
}
