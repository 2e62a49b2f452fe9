/*
 * Fixed configuration allowing every question type, 2 parasite blocks per sentence and 2 retries
 * per question.
 */
using System;

public class SmartTestConfig : IJapaneseTestConfig
{
    public TestQuestionType[] AllowedQuestions => (TestQuestionType[])Enum.GetValues(typeof(TestQuestionType));

    public int MaxParasiteBlockInSentence => 2;
    
    public int RetryPerQuestion => 2;
}
