/*
 * Builds a battle test with one generated question per tested entry and scores it from the elapsed
 * time, the finished question count and the mistakes. The config supplies the retries per
 * question, the life total and a multiplier on the expected duration. Stars are derived from that
 * score.
 */
using System.Collections.Generic;
using Japanese;

public class BattleTest : LanguageTest, IFailableTest, IScorableTest
{
    /// <summary>
    /// Read for the life total and the duration multiplier; the retry count is handed to the base
    /// constructor instead.
    /// </summary>
    private readonly BattleTestConfigData _config;

    public BattleTest(DictionaryEntry[] testedElements, BattleTestConfigData config, DictionaryEntry[] all,
        Dictionary<char, KanjiEntry> kanjiPool, ExempleSentence[] exempleSentences, HashSet<char> kanaPool,
        JapaneseWordsDictionaries dictionaries, HashSet<UnlockableConjugationForm> conjugationForms)
        : base(GenerateQuestions(config, testedElements, all, kanjiPool, exempleSentences, kanaPool, dictionaries, conjugationForms),
            config.RetryPerQuestion)
    {
        _config = config;
    }

    /// <summary>
    /// Every wrong answer across all questions costs one life, so with InitLife 3 and 2 wrong
    /// answers, 1 attempt is left.
    /// </summary>
    public int GetRemainingAttemptNumber()
    {
        return GetTotalAttemptNumber() - GetWrongAnswersCount();
    }

    public int GetTotalAttemptNumber() => _config.InitLife;

    public bool IsFailed()
    {
        return GetStars() == 0;
    }

    private static TestQuestion[] GenerateQuestions(IJapaneseTestConfig config, DictionaryEntry[] testedEntries,
        DictionaryEntry[] all, Dictionary<char, KanjiEntry> kanjiPool, ExempleSentence[] exempleSentences, 
        HashSet<char> kanaPool, JapaneseWordsDictionaries dictionaries, HashSet<UnlockableConjugationForm> conjugationForms
        )
    {
        return JapaneseTestGenerationUtils.GenerateOneQuestionPerEntries(config, testedEntries, all, kanjiPool, exempleSentences, kanaPool, dictionaries, conjugationForms);
    }

    public int GetScore()
    {
        // A test not yet finished, out of lives or with any unfinished question scores 0, and so
        // gets the stars of a zero score.
        if (GetRemainingAttemptNumber() <= 0 || !AreAllQuestionsAnswered() || !IsFinished)
        {
            return 0;
        }

        return ComputeFinishedTestScore((float)(TestFinishTime - TestStartTime));
    }

    public int GetStars()
    {
        return BattleScoreUtils.GetStarsNumberFromScore(GetScore());
    }

    /// <summary>
    /// This is the target time the score is measured against: with a multiplier of 1.5 and
    /// questions summing to 20 s, the target is 30 s.
    /// </summary>
    public override float GetDurationSeconds()
    {
        return _config.DurationMultiplier * base.GetDurationSeconds();
    }

    private int ComputeFinishedTestScore(float testDurationSec)
    {
        return BattleScoreUtils.GetScoreFromBattle(testDurationSec, GetDurationSeconds(),
            GetUniqueQuestionFinishedCount(), TotalQuestions, GetWrongAnswersCount());
    }
}
