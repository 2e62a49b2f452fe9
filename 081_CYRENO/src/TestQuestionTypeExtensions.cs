/*
 * Helpers for question type flags: listening checks and splitting a flags value.
 */
using System.Linq;
using UnityEngine;
using Japanese;

public static class TestQuestionTypeExtensions
{
    public static bool IsListeningBasedQuestion(this TestQuestionType type)
    {
        return type == TestQuestionType.WordReadingFromAudioOpen || 
            type == TestQuestionType.PutSentenceInCorrectOrderFromAudio;
    }

    /// <summary>
    /// Returns every nonzero named value whose bits are all set in flags, so a combined member
    /// would be listed as well.
    /// </summary>
    public static TestQuestionType[] ToArray(this TestQuestionType flags)
    {
        return System.Enum.GetValues(typeof(TestQuestionType))
            .Cast<TestQuestionType>()
            .Where(value => value != 0 && flags.HasFlag(value)).ToArray();
    }
}
