/*
 * Kanji test settings: the characters to test, question count and question types; the
 * `maxQuestions` argument becomes NQuestions, and limits are fixed at 2.
 */
using Japanese;
using UnityEngine;
public class FocusKanjiTestConfig : IJapaneseTestConfig
{
    public TestQuestionType[] AllowedQuestions { get; }
    public int MaxParasiteBlockInSentence => 2;
    public int NQuestions { get; }
    public char[] KanjiToTest { get; }
    public int RetryPerQuestion => 2;

    public FocusKanjiTestConfig(int maxQuestions, char[] kanji, TestQuestionType[] allowedQuestions)
    {
        NQuestions = maxQuestions;
        KanjiToTest = kanji;
        AllowedQuestions = allowedQuestions;
    }
}
