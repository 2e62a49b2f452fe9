/// <summary>
/// Test settings: allowed question kinds, parasite block limit, retries per question.
/// </summary>
public interface IJapaneseTestConfig
{
    TestQuestionType[] AllowedQuestions { get; }
    int MaxParasiteBlockInSentence { get; }
    int RetryPerQuestion { get; }
}
