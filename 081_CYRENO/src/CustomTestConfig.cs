/// <summary>
/// Holds a test configuration whose allowed question types, parasite block limit per sentence and
/// retries per question are fixed at construction and exposed read-only.
/// </summary>
public class CustomTestConfig : IJapaneseTestConfig
{
    public TestQuestionType[] AllowedQuestions { get; }
    public int MaxParasiteBlockInSentence { get; }

    public int RetryPerQuestion { get; }

    public CustomTestConfig(
        TestQuestionType[] allowedQuestions,
        int maxParasiteBlockInSentence,
        int retryPerQuestion
    )
    {
        AllowedQuestions = allowedQuestions;
        MaxParasiteBlockInSentence = maxParasiteBlockInSentence;
        RetryPerQuestion = retryPerQuestion;
    }
}
