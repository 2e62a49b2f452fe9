/*
 * Carries the settings of a conjugation test: question count, entry type, origin and destination
 * conjugation forms and allowed question types. The arrays are stored as passed. Parasite blocks
 * per sentence and retries per question are fixed at 2.
 */
using Japanese;
using UnityEngine;
public class FocusConjugationTestConfig : IJapaneseTestConfig
{
    public readonly int NQuestions;
    public readonly ConjugableEntryType ConjugableEntryType;
    public readonly UnlockableConjugationForm[] OriginForms;
    public readonly UnlockableConjugationForm[] DestinationForms;
    public TestQuestionType[] AllowedQuestions { get; }
    public int MaxParasiteBlockInSentence => 2;
    public int RetryPerQuestion => 2;

    public FocusConjugationTestConfig(int nQuestions, ConjugableEntryType conjugableEntryType, UnlockableConjugationForm[] originForms, UnlockableConjugationForm[] destinationForms, TestQuestionType[] allowedQuestions)
    {
        NQuestions = nQuestions;
        ConjugableEntryType = conjugableEntryType;
        OriginForms = originForms;
        DestinationForms = destinationForms;
        AllowedQuestions = allowedQuestions;
    }
}
