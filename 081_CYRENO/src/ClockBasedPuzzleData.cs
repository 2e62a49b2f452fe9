/*
 * Asset describing one clock puzzle: the target time, the accepted written answers, and whether
 * the player types text or sets the clock. GenerateClockInitTime decides what the clock first
 * shows. IsCorrect checks either the typed text or the hh:mm:ss string that the answer provider
 * builds from the clock digits.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Puzzles/Clock Based Puzzle")]
public class ClockBasedPuzzleData : Puzzles.PuzzleData, IClockPuzzle, Puzzles.IPuzzleText
{
    [SerializeField]
    private int _hours;

    [SerializeField]
    private int _minutes;

    [SerializeField]
    private Optional<int> _seconds;

    [SerializeField]
    [Tooltip("The possible time written answers")]
    private string[] _timeTexts;

    [SerializeField]
    [Tooltip("If false, should guess the time from writting")]
    private bool _shouldWriteTime;

    [SerializeField]
    private Optional<int> _initTimeInSeconds;

    public int Hours => _hours;

    public int Minutes => _minutes;

    public int Seconds => HasSeconds ? _seconds.Value : 0;

    public bool HasSeconds => _seconds.Enabled;

    public string[] TimeTexts => _timeTexts;

    public bool ShouldWriteTimeText => _shouldWriteTime;

    /// <summary>
    /// Reads the first entry, so _timeTexts needs at least one element whenever PuzzleText is read
    /// outside typed mode.
    /// </summary>
    public string DefaultTimeText => _timeTexts[0];
    public GameText PuzzleText => ShouldWriteTimeText ? null : GameText.FromText(DefaultTimeText);

    private TimeSpan GenerateInitTime()
    {
        if (_initTimeInSeconds.Enabled)
        {
            return TimeSpan.FromSeconds(_initTimeInSeconds.Value);
        }
        else
        {
            return TimeSpan.FromSeconds(0);
        }
    }

    public TimeSpan GenerateClockInitTime()
    {
        // When the time is not to be guessed, the clock starts already showing the answer.
        // Otherwise it starts at the optional init time, or at 00:00:00 when that option is
        // disabled.
        if (!((IClockPuzzle) this).ShouldGuessTime)
        {
            return GetAnswerTime();
        }
        else
        {
            return GenerateInitTime();
        }
    }

    public TimeSpan GetAnswerTime()
    {
        return TimeTools.TimeUtils.GetTime(Hours, Minutes, Seconds);
    }

    public override bool IsCorrect(string answer)
    {
        if(ShouldWriteTimeText)
        {
            return TimeTexts.Contains(answer);
        }   
        
        // Exact string match against the padded format; for example, 9 h 5 min with seconds
        // disabled must arrive as "09:05:00".
        return answer == GenerateTimeAnswer(GetAnswerTime());
    }

    public string GenerateTimeAnswer(TimeSpan timeSpan)
    {
        return timeSpan.ToString("hh\\:mm\\:ss");
    }
}
