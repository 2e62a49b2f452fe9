/*
 * Grammar test settings: question count and allowed question types, with parasite blocks and
 * retries fixed at 2.
 */
using Japanese;
using UnityEngine;
public class FocusGrammarTestConfig : IJapaneseTestConfig
{
    public int NQuestions { get; }
    public TestQuestionType[] AllowedQuestions { get; }
    public int MaxParasiteBlockInSentence => 2;
    public int RetryPerQuestion => 2;

    public FocusGrammarTestConfig(int nQuestions, TestQuestionType[] allowedQuestions)
    {
        NQuestions = nQuestions;
        AllowedQuestions = allowedQuestions;
    }
}
