/*
 * Builds a fill-in-the-blank question. The example sentence is shown with a placeholder where the
 * word was, and its meaning is shown as a hint. The description key depends on whether the word is
 * written in katakana. Choices are whole Japanese words that WordSimilarityFinderUtils finds from
 * the sentence context. The answer is compared on readings, so a choice is correct when its
 * reading matches the reading of the extracted word form. Disposal releases the entry and the
 * sentence.
 */
#nullable enable

using System.Collections.Generic;

public class MissingWordReadingFromContextMultipleChoiceQuestion : TestQuestion, Japanese.IJapaneseWordRelated, IExempleSentence
{
    private readonly DictionaryEntry _entry;

    /// <summary>
    /// The correct answer is given as a Reading and choices are matched through
    /// ChoiceSelector, not by spelling.
    /// </summary>
    public MissingWordReadingFromContextMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, ExempleSentence exempleSentence,
        DictionaryEntry[] candidates, 
        Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries) : base(
        new TextQuestionWithHintStatement(entry.ReplaceWordWithPlaceholderInSentence(exempleSentence.Sentence, dictionaries),
            exempleSentence.Meaning, TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord)),
        new MultipleChoiceAnswerWithJapaneseWords(
            GetChoices(nAnswers, entry, candidates, unlockedKanji, exempleSentence, dictionaries),
            exempleSentence.ExtractWordFromSentence(entry, dictionaries).Reading, ChoiceSelector: w => w.Reading),
        entry)
    {
        _entry = entry;
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
    }

    public Japanese.IJapaneseWordWithMeaning JapaneseWord { get; }

    public ExempleSentence ExempleSentence { get; }

    /// <summary>
    /// Eight seconds, longer than the five used by the reading-to-spelling questions.
    /// </summary>
    public override float GetDurationSec() => 8;

    private static Japanese.IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry,
        DictionaryEntry[] candidates,
        Dictionary<char, KanjiEntry> unlockedKanji, ExempleSentence exempleSentence,
        JapaneseWordsDictionaries dictionaries)
    {
        // Matching character count is required and matching character class is not, so the
        // candidates have the same length as the answer. Removing the sentence's word form keeps
        // the answer from showing up as a distractor.
        var relatedWords = WordSimilarityFinderUtils.GetClosestRelatedJapaneseWordsFromContext(
                entry,
                exempleSentence,
                candidates,
                nAnswers: nAnswers,
                samesCharacterClassAreEssential: false,
                sameNumberOfCharactersIsEssential: true,
                unlockedKanji,
                dictionaries,  removeWordFormInSentenceChoice: true);

        return relatedWords;
    }

    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}
