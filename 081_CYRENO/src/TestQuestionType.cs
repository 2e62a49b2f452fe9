/*
 * Question kinds as single bits, so a set of them combines with bitwise OR.
 */
using System;

/// <summary>
/// The kinds of test question; a set of them is a flags value.
/// </summary>
[Flags]
public enum TestQuestionType
{
    /// <summary>
    /// HasFlag(Unspecified) is true for any value, so test this one by equality.
    /// </summary>
    Unspecified = 0,
    WordReadingMultiple = 1 << 0,
    WordReadingMultipleWithoutExempleSentence = 1 << 1,
    WordReadingAmongWordsMultiple = 1 << 2,
    WordFromMeaningMultiple = 1 << 3,
    WordFromMeaningMultipleWithoutExempleSentence = 1 << 4,
    WordFromImageMultiple = 1 << 5,
    KanjiFromReadingMultiple = 1 << 6,
    KatakanaFromReadingMultiple = 1 << 7,
    MissingWordReadingFromContextMultiple = 1 << 8,
    ParticleInSentenceMultiple = 1 << 9,
    WordReadingOpen = 1 << 10,
    WordReadingOpenWithoutExempleSentence = 1 << 11,
    WordReadingFromMeaningOpen = 1 << 12,
    WordReadingFromMeaningOpenWithoutExempleSentence = 1 << 13,
    WordReadingFromAudioOpen = 1 << 14,
    ConjugateOpen = 1 << 15,
    PutSentenceInCorrectOrder = 1 << 16,
    /// <summary>
    /// The highest bit used is 1 &lt;&lt; 17, leaving room in the int base.
    /// </summary>
    PutSentenceInCorrectOrderFromAudio = 1 << 17
}
