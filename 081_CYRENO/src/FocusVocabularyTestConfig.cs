/*
 * Vocabulary test settings: entries to test, question count and allowed question types. The
 * constructor's `maxQuestions` is stored as NQuestions, and parasite blocks and retries are fixed
 * at 2.
 */
using System.Collections;
using Japanese;
using UnityEngine;
public class FocusVocabularyTestConfig : IJapaneseTestConfig
{
    public TestQuestionType[] AllowedQuestions { get; }
    public int MaxParasiteBlockInSentence => 2;
    public int RetryPerQuestion => 2;
    public int NQuestions { get; }
    public DictionaryEntry[] WordsToTest { get; }
    public FocusVocabularyTestConfig(int maxQuestions, DictionaryEntry[] words, TestQuestionType[] allowedQuestions)
    {
        NQuestions = maxQuestions;
        WordsToTest = words;
        AllowedQuestions = allowedQuestions;
    }
}
