/*
 * Builds a test on conjugation. The constructor hands the configured question count, origin forms
 * and destination forms to a shared generator, together with the unlocked entries and unlocked
 * forms. The resulting questions and the per-question retry count go to the base test, and Config
 * stays readable afterwards.
 */
using System.Collections.Generic;
using Tools;

/// <summary>
/// Checks the knowledge of a single conjugation form of a single conjugable type.
/// </summary>
public class FocusConjugationTest : LanguageTest
{

    public readonly FocusConjugationTestConfig Config;

    public FocusConjugationTest(
        FocusConjugationTestConfig config,
        DictionaryEntry[] unlockedEntries,
        HashSet<UnlockableConjugationForm> unlockedConjugation)
        : base(
            GenerateQuestions(config, unlockedEntries, unlockedConjugation),
            config.RetryPerQuestion)
    {
        Config = config;
    }

    /// <summary>
    /// Static because it runs inside the base constructor call, before any instance field such as
    /// Config is assigned.
    /// </summary>
    private static TestQuestion[] GenerateQuestions(
        FocusConjugationTestConfig config,
        DictionaryEntry[] unlockedEntries,
        HashSet<UnlockableConjugationForm> unlockedConjugation)
    {
        var nQuestions = config.NQuestions;
        var originForms = config.OriginForms;
        var destinationForms = config.DestinationForms;
        return JapaneseTestGenerationUtils.GenerateConjugationOnlyTest(
            unlockedEntries,
            nQuestions,
            originForms,
            destinationForms,
            unlockedConjugation);
    }

}
