using System;
using Puzzles;
using Tools;

public interface IClockPuzzle : IPuzzleText
{
    string[] TimeTexts { get; }
    string DefaultTimeText { get; }
    bool ShouldWriteTimeText { get; }
    /// <summary>
    /// In clock duration based puzzle, we can ask users which duration may represent
    /// 2 different clock time as answer text.
    /// This property return true if there are several possible answers to input.
    /// </summary>
    bool HasSeveralPossibleTimeText { get => PossibleTextAnswersCount > 1; }
    int PossibleTextAnswersCount => TimeTexts.Length;
    /// <summary>
    /// Guessing the time and writing it are the two modes; exactly one is active.
    /// </summary>
    bool ShouldGuessTime => !ShouldWriteTimeText;
    bool HasSeconds { get; }

    /// <summary>
    /// Time of the clock expected as answer of the puzzle.
    /// </summary>
    TimeSpan GetAnswerTime();
    /// <summary>
    /// Should generate time if user must guess the time from writting,
    /// otherwise, return the same value than <see cref="GetAnswerTime"/>. 
    /// </summary>
    TimeSpan GenerateClockInitTime();

    string GenerateTimeAnswer(TimeSpan timeSpan);
}
