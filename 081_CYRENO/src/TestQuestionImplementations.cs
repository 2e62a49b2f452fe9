using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using TextTools;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


/// <summary>
/// Part of a sentence with a blank displayed in its place to fill.
/// </summary>
public class ParticleInSentenceMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    /// <summary>
    /// The entry containing the particle.
    /// </summary>
    private readonly DictionaryEntry _entry;


    /// <summary>
    /// Multiple-choice questions get a fixed 5 seconds whatever the word length. Open and block
    /// questions derive their time from the expected answer instead.
    /// </summary>
    public override float GetDurationSec()
    {
        return 5;
    }


    /// <summary>
    /// The word to be learnt from the question.
    /// </summary>
    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// The example sentence containing the particle.
    /// </summary>
    public ExempleSentence ExempleSentence { get; }


    /// <summary>
    /// Initialize the exercise.
    /// </summary>
    /// <param name="nAnswers">The number of answers possibles. (0 &lt; nAnswers)</param>
    /// <param name="entry">The word, taken from all the word list.</param>
    /// <param name="candidates">All the possible words that could be answers.</param>
    /// <param name="exempleSentence">An exemple sentence illustrating the particle.</param>
    public ParticleInSentenceMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, DictionaryEntry[] candidates,
        ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
        : base(
            new TextQuestionWithHintStatement(
                WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries),
                exempleSentence.Meaning, "Test/Description/Particle"),
            new MultipleChoiceAnswerWithJapaneseWords(GetChoices(nAnswers, entry, candidates),
                entry.Word.Word,
                w => w.Word
            ), entry)
    {
        // Base arguments are evaluated before this body runs, so the statement and choices already
        // exist. The same entry object backs both JapaneseWord and _entry.
        JapaneseWord = entry;
        ExempleSentence = exempleSentence;
        _entry = entry;
    }


    /// <summary>
    /// The choices, shuffled.
    /// </summary>
    /// <param name="nAnswers">The number of choices to generate.</param>
    /// <param name="entry">The word from which we want to find similar ones.</param>
    /// <param name="candidates">All the available words that could appear as choices.</param>
    /// <returns>The list of choices.</returns>
    private static IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry,
        DictionaryEntry[] candidates)
    {
        // Wrong choices are made distinct by written form so no two buttons show the same text.
        // Adding the entry to the nAnswers - 1 distractors gives nAnswers choices: 4 yields 3
        // distractors plus the particle. With nAnswers = 1 only the entry remains.
        var wrongChoices = WordSimilarityFinderUtils.GetCandidatesForParticleQuestion(entry, candidates)
            .DistinctBy(w => w.Word.Word).PickNRandomElements(nAnswers - 1);

        // Copied into a list because the correct entry is appended after the picking.
        var choices = wrongChoices.ToList();
        choices.Add(entry);
        // Without shuffling, the correct entry would always be the last choice.
        choices.Shuffle();

        var res = choices.ToArray();

        return res;
    }


    /// <summary>
    /// Disposes both the entry and the sentence it was given, so callers must not use either after
    /// the question is disposed.
    /// </summary>
    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}




/// <summary>
/// Chose a word from a picture.
/// </summary>
public class WordFromImageMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public override float GetDurationSec()
    {
        return 5;
    }


    /// <summary>
    /// The word to find the picture of.
    /// </summary>
    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// Create a question asking the player to find the correct word corresponding to a picture.
    /// </summary>
    /// <param name="nAnswers">The number of answers possibles. (0 &lt; nAnswers)</param>
    /// <param name="entry">The word to find.</param>
    /// <param name="all">All the words from which the candidates relevant to the base word can be taken from.</param>
    public WordFromImageMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, DictionaryEntry[] all,
        Dictionary<char, KanjiEntry> unlockedKanji
    ) : base(
        new ImageQuestionStatement(entry.Image, "Test/Description/WordFromImage"),
        new MultipleChoiceAnswerWithJapaneseWords(GetChoices(nAnswers, entry, all, unlockedKanji), entry.Word.Word, w => w.Word),
        entry)
    {
        // With no sentence, JapaneseWord is the dictionary entry itself.
        JapaneseWord = entry;
        _entry = entry;
    }


    /// <summary>
    /// The choices, shuffled.
    /// </summary>
    /// <param name="nAnswers">The number of choices to generate.</param>
    /// <param name="entry">The word from which we want to find similar ones.</param>
    /// <param name="all">All the available words that could appear as choices.</param>
    /// <returns>The list of choices.</returns>
    private static IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry, DictionaryEntry[] all, Dictionary<char, KanjiEntry> unlockedKanji)
    {
        // Nothing is appended or shuffled here, so the helper's result is used as the full set of
        // choices, with nAnswers as the requested size.
        var closestWords = WordSimilarityFinderUtils.GetClosestRelatedWords(entry, all, nAnswers, false, true, unlockedKanji, true, true).ToArray();

        return closestWords;
    }


    public override void Dispose()
    {
        _entry.Dispose();
    }
}



/// <summary>
/// Chose a word from its meaning.
/// </summary>
public class WordFromMeaningMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public override float GetDurationSec()
    {
        return 5;
    }


    /// <summary>
    /// Releases both the sentence and the entry passed in, so the caller must not use either
    /// afterwards.
    /// </summary>
    public override void Dispose()
    {
        ExempleSentence.Dispose();
        _entry.Dispose();
    }


    /// <summary>
    /// The word to learn from the question.
    /// </summary>
    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// The exemple sentence, containing an occurence of the word to learn.
    /// </summary>
    public ExempleSentence ExempleSentence { get; }


    /// <summary>
    /// Create a question asking the player to find the correct word corresponding to a meaning.
    /// </summary>
    /// <param name="nAnswers">The number of answers possibles. (0 &lt; nAnswers)</param>
    /// <param name="entry">The word to learn. Necessary to generate the candidate words.</param>
    /// <param name="exempleSentence">An exemple sentence containing an occurence of the word to learn.</param>
    /// <param name="all">All the word entries to generate candidate words for the answers.</param>
    public WordFromMeaningMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, ExempleSentence exempleSentence,
        DictionaryEntry[] all, Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries)
        : base(
            new TextQuestionWithHintStatement(exempleSentence.ExtractWordFromSentence(entry, dictionaries).Meaning,
                WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries), "Test/Description/SelectWord"),
            new MultipleChoiceAnswerWithJapaneseWords(
                WordSimilarityFinderUtils.GetClosestRelatedJapaneseWordsFromContext(entry, exempleSentence, all, nAnswers,
                    false, true, unlockedKanji, dictionaries), exempleSentence.ExtractWordFromSentence(entry, dictionaries).Word,
                w => w.Word), entry)
    {
        // The tested word is the form extracted from the sentence, not the dictionary entry, so
        // the expected answer matches the word as written in the sentence. The statement shows
        // that form's meaning, with the sentence and a placeholder as the hint.
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
        _entry = entry;
    }
}


/// <summary>
/// Chose a word from its meaning, but without providing an exemple sentence.
/// </summary>
public class WordFromMeaningWithoutExempleMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public override float GetDurationSec()
    {
        return 5;
    }


    public override void Dispose()
    {
        _entry.Dispose();
    }


    /// <summary>
    /// The word to learn.
    /// </summary>
    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// Create a question asking the player to find the word corresponding to a meaning, with no
    /// sentence: the word and its choices are shown in dictionary form.
    /// </summary>
    /// <param name="nAnswers">The number of answers possibles. (0 &lt; nAnswers)</param>
    /// <param name="entry">The word to learn. Necessary to generate the candidate words.</param>
    /// <param name="all">All the word entries to generate candidate words for the answers.</param>
    public WordFromMeaningWithoutExempleMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry,
        DictionaryEntry[] all, Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries)
        : base(
            new TextQuestionStatement(entry.Meaning.WithStyle(TextStyle.TestElementHighlight), "Test/Description/SelectWord"),
            new MultipleChoiceAnswerWithJapaneseWords(
                WordSimilarityFinderUtils.GetClosestRelatedWords(entry, all, nAnswers, false, true, unlockedKanji).ToArray(),
                entry.Word.Word, w => w.Word), entry)
    {
        _entry = entry;
        JapaneseWord = entry;
    }
}


/// <summary>
/// This question draws furigana and asks to chose the correct pronounciation.
/// </summary>
public class WordReadingAmongOtherWordsMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// The exemple sentence containing the word, indicating the correct reading.
    /// </summary>
    public ExempleSentence ExempleSentence { get; }


    public override float GetDurationSec()
    {
        return 5;
    }


    /// <summary>
    /// Initialize the exercice.
    /// </summary>
    /// <param name="nAnswers">The number of choices available.</param>
    /// <param name="entry">The word that will be tested.</param>
    /// <param name="exempleSentence">A sentence containing the word to test.</param>
    /// <param name="candidates">All the DictionaryEntries from which to drax the choices from.</param>
    public WordReadingAmongOtherWordsMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry,
        ExempleSentence exempleSentence, DictionaryEntry[] candidates, Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries
    ) : base(
        new TextQuestionStatement(
            WordQuestionUtils.PutWordInEvidenceInSentence(entry, exempleSentence.Sentence, dictionaries),
            TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord)),
        new MultipleChoiceAnswerWithJapaneseWords(
            GetChoices(nAnswers, entry, candidates, unlockedKanji, exempleSentence, dictionaries),
            exempleSentence.ExtractWordFromSentence(entry, dictionaries).Reading,
            w => w.Reading
        ), entry)
    {
        // Choices are compared by reading, against the reading of the word as it appears in the
        // sentence rather than the entry's base reading.
        _entry = entry;
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
    }


    /// <summary>
    /// Generate the choices list.
    /// </summary>
    /// <param name="nAnswers">The number of answers available.</param>
    /// <param name="entry">The word for which we want to generate the candidate.</param>
    /// <param name="candidates">All available words from which to drax the candidates from.</param>
    /// <returns>An array containing the choices, shuffled.</returns>
    private static IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry,
        DictionaryEntry[] candidates, Dictionary<char, KanjiEntry> unlockedKanji, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
    {
        // The returned array is used directly as the choices, with no append or shuffle here.
        return WordSimilarityFinderUtils.GetClosestRelatedJapaneseWordsFromContext(entry, exempleSentence, candidates, nAnswers, true, false, unlockedKanji, dictionaries, true);
    }


    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}



/// <summary>
/// This question draws furigana and asks to chose the correct pronounciation.
/// </summary>
public class WordReadingMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// The exemple sentence containing the word, indicating the correct reading.
    /// </summary>
    public ExempleSentence ExempleSentence { get; }


    public override float GetDurationSec()
    {
        return 5;
    }


    /// <summary>
    /// Initialize the exercice.
    /// </summary>
    /// <param name="nAnswers">The number of choices available.</param>
    /// <param name="entry">The word that will be tested.</param>
    /// <param name="exempleSentence">A sentence containing the word to test.</param>
    public WordReadingMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry,
        ExempleSentence exempleSentence, HashSet<char> unlockedKana, JapaneseWordsDictionaries dictionaries
    ) : base(
        new TextQuestionStatement(
            WordQuestionUtils.PutWordInEvidenceInSentence(entry, exempleSentence.Sentence, dictionaries),
            TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord)),
        new MultipleChoiceAnswer(
            GetChoices(nAnswers, exempleSentence.ExtractWordFromSentence(entry, dictionaries), unlockedKana),
            exempleSentence.ExtractWordFromSentence(entry, dictionaries).Reading
        ), entry)
    {
        // Both the choices and the expected answer come from the extracted form, so fake readings
        // are built from the reading shown in the sentence.
        _entry = entry;
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
    }


    /// <summary>
    /// Generate the choices list.
    /// </summary>
    /// <param name="nAnswers">The number of answers available.</param>
    /// <param name="word">The word for which we want to generate the candidate.</param>
    /// <param name="unlockedKana">Only available kana will be used to generate the answers.</param>
    /// <returns>An array containing the choices, shuffled.</returns>
    private static string[] GetChoices(int nAnswers, IJapaneseWordWithMeaning word, HashSet<char> unlockedKana)
    {
        // Fake readings use only the kana in unlockedKana, so players never see distractors made
        // of kana they have not unlocked. The nAnswers - 1 fakes plus the real reading give
        // nAnswers choices: 4 yields 3 fakes.
        var choices = FakeReadingGenerator.GetSimilarFakeReadings(word.Furigana, word.Reading, nAnswers - 1, unlockedKana, false);
        
        choices.Add(word.Reading);
        // Shuffled after appending, otherwise the real reading would always come last.
        choices.Shuffle();
        return choices.ToArray();
    }


    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}




/// <summary>
/// This question draws furigana and asks to chose the correct pronounciation.
/// </summary>
public class WordReadingWithoutExempleMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;

    
    public IJapaneseWordWithMeaning JapaneseWord { get; }


    public override float GetDurationSec()
    {
        return 5;
    }


    /// <summary>
    /// Initialize the exercice.
    /// </summary>
    /// <param name="nAnswers">The number of choices available.</param>
    /// <param name="entry">The word that will be tested.</param>
    public WordReadingWithoutExempleMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, HashSet<char> unlockedKana
    ) : base(
        new TextQuestionStatement(entry.Word.Word.WithStyle(TextStyle.TestElementHighlight),
            TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord)),
        new MultipleChoiceAnswer(
            GetChoices(nAnswers, entry, unlockedKana),
            entry.Word.Reading
        ), entry)
    {
        // With no sentence, the dictionary entry itself is the tested word, and its base reading
        // is the answer.
        _entry = entry;
        JapaneseWord = entry;
    }


    /// <summary>
    /// Generate the choices list.
    /// </summary>
    /// <param name="nAnswers">The number of answers available.</param>
    /// <param name="word">The word for which we want to generate the candidate.</param>
    /// <param name="unlockedKana">Only available kana will be used to generate the answers.</param>
    /// <returns>An array containing the choices, shuffled.</returns>
    private static string[] GetChoices(int nAnswers, IJapaneseWordWithMeaning word, HashSet<char> unlockedKana)
    {
        // Same rule as the sentence variant, but built from the entry's own furigana and reading:
        // nAnswers - 1 fakes from unlocked kana plus the real reading.
        var choices = FakeReadingGenerator.GetSimilarFakeReadings(word.Furigana, word.Reading, nAnswers - 1, unlockedKana, false);
        
        choices.Add(word.Reading);
        choices.Shuffle();
        return choices.ToArray();
    }


    public override void Dispose()
    {
        _entry.Dispose();
    }
}



/// <summary>
/// Ask the player to conjugate a word.
/// </summary>
public class ConjugationOpenQuestion : TestQuestion, IJapaneseWordRelated, IConjugationFormData
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    public ConjugationFormData ConjugationFormData { get; }


    /// <summary>
    /// The time comes from the expected answer. The cast holds because the constructor always
    /// passes an OpenQuestionAnswer.
    /// </summary>
    public override float GetDurationSec()
    {
        return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
    }


    public ConjugationOpenQuestion(DictionaryEntry entry, UnlockableConjugationForm originForm,
        UnlockableConjugationForm destinationForm)
        : base(
            new TextQuestionWithHintStatement(
                destinationForm.Form.FullText.WithStyle(TextStyle.Conjugation),
                entry.ConjugableEntry.GetConjugatedWord(originForm.Form).Word +
                " --> " + WordQuestionUtils.GetPlaceHolder(),
                "Exercice/Conjugation/Description"),
            new OpenQuestionAnswer((IReading)entry.ConjugableEntry.GetConjugatedWord(destinationForm.Form)), entry)
    {
        // The hint shows the word in the origin form, then an arrow and a placeholder. The answer
        // and JapaneseWord are the destination form, so ConjugationFormData describes the form to
        // produce, not the one shown.
        _entry = entry;
        JapaneseWord = entry.ConjugableEntry.GetConjugatedWord(destinationForm.Form);
        ConjugationFormData = destinationForm.Form;
    }

    
    public override void Dispose()
    {
        _entry.Dispose();
    }
}



/// <summary>
/// Ask the player to write down the word from an audio.
/// </summary>
public class WordReadingFromAudioOpenQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// The exemple sentence to pronounciate to ask the player to fill the blank.
    /// </summary>
    public ExempleSentence ExempleSentence { get; }


    public override float GetDurationSec()
    {
        return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
    }


    /// <summary>
    /// Create a OpenQuestion. Check the parent class constructor for additional infos.
    /// </summary>
    /// <param name="entry">The word to find the reading to.</param>
    /// <param name="exempleSentence">The sentence to do the speech to text with, returning a formated sentence with a blank for the word.</param>
    public WordReadingFromAudioOpenQuestion(DictionaryEntry entry, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries
    ) : base(
        new AudioWithHintQuestionStatement(exempleSentence.ExtractWordFromSentence(entry, dictionaries), 
            WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries),
            TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
        new OpenQuestionAnswer(exempleSentence.ExtractWordFromSentence(entry, dictionaries)), entry)
    {
        // The audio is made from the extracted form, and the expected answer is that same form, so
        // the player writes exactly what is spoken in the sentence.
        _entry = entry;
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
    }


    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}



/// <summary>
/// Ask the player to write down a word from its meaning.
/// </summary>
public class WordReadingFromMeaningOpenQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// The exemple sentence containing the word.
    /// </summary>
    public ExempleSentence ExempleSentence { get; }


    public override float GetDurationSec()
    {
        return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
    }


    /// <summary>
    /// Create a OpenQuestion. Check the parent class constructor for additional infos.
    /// </summary>
    /// <param name="entry">The word to find the reading to.</param>
    /// <param name="exempleSentence">The sentence to do the speech to text with, returning a formated sentence with a blank for the word.</param>
    public WordReadingFromMeaningOpenQuestion(DictionaryEntry entry, ExempleSentence exempleSentence,
        JapaneseWordsDictionaries dictionaries
    ) : base(
        new TextQuestionWithHintStatement(exempleSentence.ExtractWordFromSentence(entry, dictionaries)
            .Meaning.WithStyle(TextStyle.TestElementHighlight),
            WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries),
            entry.Word.IsKatakanaWord
                ? "Test/Description/WriteKatakanaWordReadingFromContext"
                : "Test/Description/WriteHiraganaWordReadingFromContext"),
        new OpenQuestionAnswer(exempleSentence.ExtractWordFromSentence(entry, dictionaries)), entry)
    {
        // These literals are the same keys that TestDescriptions.GetReadingFromContextKey returns
        // for !IsKatakanaWord, so a change to one must be made to the other.
        _entry = entry;
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
    }


    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}



/// <summary>
/// Ask the player to write down a word from its meaning.
/// </summary>
public class WordReadingFromMeaningWithoutExempleOpenQuestion : TestQuestion, IJapaneseWordRelated
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    public override float GetDurationSec()
    {
        return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
    }


    /// <summary>
    /// Create a OpenQuestion. Check the parent class constructor for additional infos.
    /// </summary>
    /// <param name="entry">The word to find the reading to.</param>
    public WordReadingFromMeaningWithoutExempleOpenQuestion(DictionaryEntry entry
    ) : base(
        new TextQuestionStatement(entry.Meaning.WithStyle(TextStyle.TestElementHighlight), 
            TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
        new OpenQuestionAnswer((IReading)entry), entry)
    {
        // The whole entry is the expected answer here, not a form extracted from a sentence.
        _entry = entry;
        JapaneseWord = entry;
    }


    public override void Dispose()
    {
        _entry.Dispose();
    }
}



/// <summary>
/// Ask the player to write down the word from a text.
/// </summary>
public class WordReadingOpenQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    /// <summary>
    /// The text from which the player should find the reading.
    /// </summary>
    public ExempleSentence ExempleSentence { get; }


    public override float GetDurationSec()
    {
        return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
    }


    /// <summary>
    /// Create a OpenQuestion. Check the parent class constructor for additional infos.
    /// </summary>
    /// <param name="entry">The word to find the reading to.</param>
    /// <param name="exempleSentence">The sentence to do the speech to text with, returning a formated sentence with a blank for the word.</param>
    public WordReadingOpenQuestion(DictionaryEntry entry, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries
    ) : base(
        new TextQuestionStatement(
            WordQuestionUtils.PutWordInEvidenceInSentence(entry, exempleSentence.Sentence, dictionaries), 
            TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
        new OpenQuestionAnswer(exempleSentence.ExtractWordFromSentence(entry, dictionaries)), entry)
    {
        _entry = entry;
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
    }


    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}



/// <summary>
/// Ask the player to write down the word from a text.
/// </summary>
public class WordReadingWithoutExempleOpenQuestion : TestQuestion, IJapaneseWordRelated
{
    /// <summary>
    /// An additional reference the the word, kept for the dispose method.
    /// </summary>
    private readonly DictionaryEntry _entry;


    public IJapaneseWordWithMeaning JapaneseWord { get; }


    public override float GetDurationSec()
    {
        return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
    }


    /// <summary>
    /// Create a OpenQuestion. Check the parent class constructor for additional infos.
    /// </summary>
    /// <param name="entry">The word to find the reading to.</param>
    public WordReadingWithoutExempleOpenQuestion(DictionaryEntry entry
    ) : base(
        new TextQuestionStatement(entry.Word.Word.WithStyle(TextStyle.TestElementHighlight), 
            TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
        new OpenQuestionAnswer((IReading)entry.Word), entry)
    {
        // The cast to IReading builds the answer from entry.Word rather than from the entry, while
        // JapaneseWord still refers to the whole entry.
        _entry = entry;
        JapaneseWord = entry;
    }


    public override void Dispose()
    {
        _entry.Dispose();
    }
}



/// <summary>
/// Propose the player to write down from an audio, a natural sentence, taken from a selection of words already pronounced.
/// </summary>
public class PutSentenceInCorrectOrderFromAudioQuestion : TestQuestion, IExempleSentence
{
    public ExempleSentence ExempleSentence { get; }


    public override float GetDurationSec()
    {
        return ((QuestionAnswerByBlocks)Answer).GetStandardDurationSec();
    }


        /// <summary>
        /// Long sentences get no parasite blocks, while shorter ones get parasiteBlockCount extra
        /// blocks drawn from all and kanjiPool. Here fixed blocks are stripped in both branches,
        /// unlike the text variant.
        /// </summary>
        public PutSentenceInCorrectOrderFromAudioQuestion(ITestTopic topic, ExempleSentence exempleSentence,
        int parasiteBlockCount, DictionaryEntry[] all, Dictionary<char, KanjiEntry> kanjiPool, JapaneseWordsDictionaries dictionaries
    ) : base(
        new AudioQuestionStatement(exempleSentence, 
            "Test/Description/SentenceOrder"),
        new QuestionAnswerByBlocks(exempleSentence.Sentence.IsLongSentence(dictionaries)
                ? exempleSentence.Sentence.WithoutFixedBlocks()
                : WordSimilarityFinderUtils.AddParasiteBlocks(exempleSentence.Sentence.WithoutFixedBlocks(), 
                    parasiteBlockCount, all, kanjiPool, dictionaries), exempleSentence,exempleSentence.Sentence.ToString(dictionaries)), topic)
    {
        // No dictionary entry is involved, so the question is tied to the topic and disposes only
        // the sentence.
        ExempleSentence = exempleSentence;
    }


    public override void Dispose()
    {
        ExempleSentence.Dispose();
    }
}



/// <summary>
/// Ask the player to order the blocks of a sentence from its meaning. Unlike the audio variant, the
/// sentence keeps its fixed blocks, and long sentences still get no parasite blocks.
/// </summary>
public class PutSentenceInCorrectOrderQuestion : TestQuestion, IExempleSentence
{
    public ExempleSentence ExempleSentence { get; }


    public override float GetDurationSec()
    {
        return ((QuestionAnswerByBlocks)Answer).GetStandardDurationSec();
    }


    public PutSentenceInCorrectOrderQuestion(ITestTopic topic, ExempleSentence exempleSentence,
        int parasiteBlockCount, DictionaryEntry[] all, Dictionary<char, KanjiEntry> kanjiPool, JapaneseWordsDictionaries dictionaries
    ) : base(
        new TextQuestionStatement(exempleSentence.Meaning.WithStyle(TextStyle.TestElementHighlight), 
            "Test/Description/SentenceOrder"),
        new QuestionAnswerByBlocks(exempleSentence.Sentence.IsLongSentence(dictionaries)
            ? exempleSentence.Sentence
            : WordSimilarityFinderUtils.AddParasiteBlocks(exempleSentence.Sentence, 
                parasiteBlockCount, all, kanjiPool, dictionaries), exempleSentence,exempleSentence.Sentence.ToString(dictionaries)), topic)
    {
        ExempleSentence = exempleSentence;
    }


    public override void Dispose()
    {
        ExempleSentence.Dispose();
    }
}
