/*
 * Builds each kind of Japanese vocabulary or sentence test question by pairing a statement (text
 * with an optional hint, an image, or audio) with an answer model (multiple choice, typed open
 * answer, or ordered blocks). Each class builds both parts inside its base constructor call and
 * hands them to TestQuestion with the tested dictionary entry, or with the topic for
 * sentence-order questions. Multiple-choice questions return a fixed five-second duration. Open
 * and block questions cast Answer back to the type they passed to base and ask it for its standard
 * duration. Each question disposes the entry and example sentence it was given, and
 * TestDescriptions supplies the description keys the statements show.
 */
using CYRENO.Scripts.Japanese;
using System.Collections.Generic;
using System.Linq;
using TextTools;
using Tools;
using Tools.Interfaces;
using Tools.Logging;
using UnityEngine;

namespace CYRENO.Scripts
{
    //--------------------------------------------------------------------------------------------------
    public class ParticleInSentenceMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
    {
        /// <summary>
        /// Kept only so Dispose can release the entry this question was built from. The question
        /// owns this entry together with its example sentence.
        /// </summary>
        readonly DictionaryEntry _entry;

        /// <summary>
        /// Every multiple-choice question here returns the same constant. Open and block questions
        /// instead ask their answer object for a duration.
        /// </summary>
        public override float GetDurationSec()
        {
            return 5f;
        }

        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ExempleSentence ExempleSentence { get; }

        /// <summary>
        /// The statement is the example sentence with the tested particle replaced by a
        /// placeholder, and the sentence meaning is the hint. Choices are compared through w =&gt;
        /// w.Word, and entry.Word.Word is the correct text.
        /// </summary>
        public ParticleInSentenceMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, DictionaryEntry[] candidates, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
            : base(
                new TextQuestionWithHintStatement(WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries), exempleSentence.Meaning, TestDescriptions.Particle),
                new MultipleChoiceAnswerWithJapaneseWords(
                GetChoices(nAnswers, entry, candidates),
                entry.Word.Word,
                (w) => w.Word),
                entry)
        {
            JapaneseWord = entry;
            ExempleSentence = exempleSentence;
            this._entry = entry;
        }

        /// <summary>
        /// Samples up to nAnswers - 1 distractors, adds the correct entry and shuffles. For
        /// example, with nAnswers = 4, three distinct candidates are picked, the entry makes a
        /// fourth, and the correct one lands at a random index.
        /// </summary>
        static IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry, DictionaryEntry[] candidates)
        {
            var closestEntries = WordSimilarityFinderUtils.GetCandidatesForParticleQuestion(entry, candidates)
                .DistinctBy(w => w.Word.Word)
                .PickNRandomElements(nAnswers - 1).ToList();

            // The correct entry is added after sampling, so it is present whatever the sampler
            // returned.
            closestEntries.Add(entry);

            // Without this shuffle the correct answer would always be the last choice.
            closestEntries.Shuffle();
            var choices = closestEntries.ToArray();

            return choices;
        }

        /// <summary>
        /// Releases both owned objects. A caller must not keep using the entry or sentence after
        /// the question is disposed.
        /// </summary>
        public override void Dispose()
        {
            _entry.Dispose();
            ExempleSentence.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordFromImageMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated
    {
        readonly DictionaryEntry _entry;

        public override float GetDurationSec()
        {
            return 5f;
        }
        public IJapaneseWordWithMeaning JapaneseWord { get; }

        /// <summary>
        /// The statement shows only the entry's image. Choices are again compared by their Word
        /// text against entry.Word.Word.
        /// </summary>
        public WordFromImageMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, DictionaryEntry[] all, Dictionary<char, KanjiEntry> unlockedKanji)
            : base(
                new ImageQuestionStatement(entry.Image, TestDescriptions.WordFromImage),
                new MultipleChoiceAnswerWithJapaneseWords(GetChoices(nAnswers, entry, all, unlockedKanji), entry.Word.Word, (w) => w.Word),
                entry)
        {
            JapaneseWord = entry;
            this._entry = entry;
        }

        static IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry, DictionaryEntry[] all, Dictionary<char, KanjiEntry> unlockedKanji)
        {
            // The helper's result is used as the complete choice set. This method adds no correct
            // entry and does no shuffling itself, so the presence of the right answer and the
            // order of the choices both come from that helper.
            var choices = WordSimilarityFinderUtils.GetClosestRelatedWords(entry, all, nAnswers, false, true, unlockedKanji, true, true).ToArray();

            return choices;
        }

        public override void Dispose()
        {
            _entry.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordFromMeaningMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
    {
        readonly DictionaryEntry _entry;

        public override float GetDurationSec()
        {
            return 5f;
        }

        /// <summary>
        /// Releases the sentence, then the entry. Both are owned by this question, as in the other
        /// example-based questions.
        /// </summary>
        public override void Dispose()
        {
            ExempleSentence.Dispose();
            _entry.Dispose();
        }

        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ExempleSentence ExempleSentence { get; }

        /// <summary>
        /// The statement is the meaning of the word as found in the sentence, with the sentence
        /// (word replaced by a placeholder) as the hint. The correct text is the Word of the form
        /// extracted from the sentence, not entry.Word.Word.
        /// </summary>
        public WordFromMeaningMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, ExempleSentence exempleSentence, DictionaryEntry[] all, Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries)
            : base(
            new TextQuestionWithHintStatement(exempleSentence.ExtractWordFromSentence(entry, dictionaries).Meaning, WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries), TestDescriptions.SelectWord),
                new MultipleChoiceAnswerWithJapaneseWords(
                    WordSimilarityFinderUtils.GetClosestRelatedJapaneseWordsFromContext(entry, exempleSentence, all, nAnswers, false, true, unlockedKanji, dictionaries, false),
                exempleSentence.ExtractWordFromSentence(entry, dictionaries).Word, (w) => w.Word),
                entry)
        {
            // ExtractWordFromSentence is called again because a constructor initializer cannot
            // keep intermediate results in locals. JapaneseWord therefore exposes the sentence
            // form, which is the one the correct choice was built from.
            JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
            ExempleSentence = exempleSentence;
            this._entry = entry;
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordFromMeaningWithoutExempleMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated
    {
        readonly DictionaryEntry _entry;

        /// <summary>
        /// Uses the same fixed multiple-choice duration as its siblings.
        /// </summary>
        public override float GetDurationSec()
        {
            return 5f;
        }

        public override void Dispose()
        {
            _entry.Dispose();
        }

        public IJapaneseWordWithMeaning JapaneseWord { get; }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordReadingAmongOtherWordsMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
    {
        readonly DictionaryEntry _entry;
        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ExempleSentence ExempleSentence { get; }

        public override float GetDurationSec()
        {
            return 5f;
        }

        /// <summary>
        /// The sentence is shown with the tested word highlighted. Passing !IsKatakanaWord as
        /// isHiragana selects the hiragana or katakana "select reading" key. Choices are compared
        /// through w =&gt; w.Reading against the sentence form's reading.
        /// </summary>
        public WordReadingAmongOtherWordsMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, ExempleSentence exempleSentence, DictionaryEntry[] candidates, Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries)
            : base(
            new TextQuestionStatement(WordQuestionUtils.PutWordInEvidenceInSentence(entry, exempleSentence.Sentence, dictionaries), TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord)),
                new MultipleChoiceAnswerWithJapaneseWords(GetChoices(nAnswers, entry, candidates, unlockedKanji, exempleSentence, dictionaries),
                exempleSentence.ExtractWordFromSentence(entry, dictionaries).Reading, (w) => w.Reading),
                entry)
        {
            this._entry = entry;
            JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
            ExempleSentence = exempleSentence;
        }

        static IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry, DictionaryEntry[] candidates, Dictionary<char, KanjiEntry> unlockedKanji, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
        {
            // Returns the context-based related words directly, so the choice set and its order
            // come entirely from the helper, as in the image question.
            var choices = WordSimilarityFinderUtils.GetClosestRelatedJapaneseWordsFromContext(entry, exempleSentence, candidates, nAnswers, true, false, unlockedKanji, dictionaries, true);
            return choices;
        }

        public override void Dispose()
        {
            _entry.Dispose();
            ExempleSentence.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordReadingMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
    {
        readonly DictionaryEntry _entry;
        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ExempleSentence ExempleSentence { get; }

        public override float GetDurationSec()
        {
            return 5f;
        }

        /// <summary>
        /// Uses a plain string MultipleChoiceAnswer because the choices are generated reading
        /// strings, not dictionary words. The correct reading is the one of the word as it appears
        /// in the sentence.
        /// </summary>
        public WordReadingMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, ExempleSentence exempleSentence, HashSet<char> unlockedKana, JapaneseWordsDictionaries dictionaries)
            : base(
            new TextQuestionStatement(WordQuestionUtils.PutWordInEvidenceInSentence(entry, exempleSentence.Sentence, dictionaries), TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord)),
            new MultipleChoiceAnswer(GetChoices(nAnswers, exempleSentence.ExtractWordFromSentence(entry, dictionaries), unlockedKana), exempleSentence.ExtractWordFromSentence(entry, dictionaries).Reading),
            entry)
        {
            this._entry = entry;
            JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
            ExempleSentence = exempleSentence;
        }

        /// <summary>
        /// Asks for nAnswers - 1 fake readings built from the word's furigana and reading and
        /// limited by the given kana set, then adds the true reading and shuffles. For example,
        /// nAnswers = 3 gives two fakes plus the real reading.
        /// </summary>
        static string[] GetChoices(int nAnswers, IJapaneseWordWithMeaning word, HashSet<char> unlockedKana)
        {
            var list = FakeReadingGenerator.GetSimilarFakeReadings(word.Furigana, word.Reading, nAnswers - 1, unlockedKana);
            // The real reading is appended after generation, so it is always among the choices.
            list.Add(word.Reading);

            // Without the shuffle the real reading would always be the last choice.
            list.Shuffle();
            var choices = list.ToArray();
            return choices;
        }

        public override void Dispose()
        {
            _entry.Dispose();
            ExempleSentence.Dispose();
        }
    }


    //--------------------------------------------------------------------------------------------------
    public class WordReadingWithoutExempleMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated
    {
        readonly DictionaryEntry _entry;

        public IJapaneseWordWithMeaning JapaneseWord { get; }

        public override float GetDurationSec()
        {
            return 5f;
        }

        /// <summary>
        /// No sentence is involved. The statement is the bare dictionary word highlighted, and the
        /// expected answer is entry.Word.Reading.
        /// </summary>
        public WordReadingWithoutExempleMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, HashSet<char> unlockedKana)
            : base(
            new TextQuestionStatement(entry.Word.Word.WithStyle(TextStyle.TestElementHighlight), TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord)),
            new MultipleChoiceAnswer(GetChoices(nAnswers, entry, unlockedKana), entry.Word.Reading), entry)
        {
            this._entry = entry;
            JapaneseWord = entry;
        }

        /// <summary>
        /// Same sampling as WordReadingMultipleChoiceQuestion.GetChoices, but it receives the
        /// dictionary entry itself instead of a form extracted from a sentence.
        /// </summary>
        static string[] GetChoices(int nAnswers, IJapaneseWordWithMeaning word, HashSet<char> unlockedKana)
        {
            var list = FakeReadingGenerator.GetSimilarFakeReadings(word.Furigana, word.Reading, nAnswers - 1, unlockedKana);
            list.Add(word.Reading);

            list.Shuffle();
            var choices = list.ToArray();
            return choices;
        }

        public override void Dispose()
        {
            _entry.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class ConjugationOpenQuestion : TestQuestion, IJapaneseWordRelated, IConjugationFormData
    {
        readonly DictionaryEntry _entry;

        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ConjugationFormData ConjugationFormData { get; }

        /// <summary>
        /// The cast relies on Answer being the OpenQuestionAnswer passed to base. Any other answer
        /// type would throw InvalidCastException here.
        /// </summary>
        public override float GetDurationSec()
        {
            return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// The statement is the destination form's name. The hint shows the word in its origin
        /// form, then an arrow, then a placeholder. The expected answer is the word conjugated into
        /// the destination form, and the description key is passed as a literal instead of through
        /// TestDescriptions.
        /// </summary>
        public ConjugationOpenQuestion(DictionaryEntry entry, UnlockableConjugationForm originForm, UnlockableConjugationForm destinationForm)
            : base(new TextQuestionWithHintStatement(destinationForm.Form.FullText.WithStyle(TextStyle.Conjugation), entry.ConjugableEntry.GetConjugatedWord(originForm.Form).Word + " --> " + WordQuestionUtils.GetPlaceHolder(), "Exercice/Conjugation/Description"),
                  new OpenQuestionAnswer(entry.ConjugableEntry.GetConjugatedWord(destinationForm.Form)),
                  entry)
        {
            this._entry = entry;
            // JapaneseWord is the destination-form word, which matches what must be typed.
            // ConjugationFormData exposes that same destination form.
            JapaneseWord = entry.ConjugableEntry.GetConjugatedWord(destinationForm.Form);
            ConjugationFormData = destinationForm.Form;
        }

        public override void Dispose()
        {
            _entry.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordReadingFromAudioOpenQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
    {
        readonly DictionaryEntry _entry;
        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ExempleSentence ExempleSentence { get; }

        public override float GetDurationSec()
        {
            return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// The statement plays the word found in the sentence and shows the sentence with that word
        /// replaced by a placeholder as the hint. The typed answer is checked against the same
        /// extracted word.
        /// </summary>
        public WordReadingFromAudioOpenQuestion(DictionaryEntry entry, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
            : base(new AudioWithHintQuestionStatement(exempleSentence.ExtractWordFromSentence(entry, dictionaries), WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries), TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
                  new OpenQuestionAnswer(exempleSentence.ExtractWordFromSentence(entry, dictionaries)),
                    entry)
        {
            this._entry = entry;
            JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
            ExempleSentence = exempleSentence;
        }

        public override void Dispose()
        {
            _entry.Dispose();
            ExempleSentence.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordReadingFromMeaningOpenQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
    {
        readonly DictionaryEntry _entry;
        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ExempleSentence ExempleSentence { get; }

        public override float GetDurationSec()
        {
            return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// The description key is chosen inline from IsKatakanaWord. This is the same mapping
        /// TestDescriptions.GetReadingFromContextKey gives when called with !IsKatakanaWord.
        /// </summary>
        public WordReadingFromMeaningOpenQuestion(DictionaryEntry entry, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
            : base(new TextQuestionWithHintStatement(exempleSentence.ExtractWordFromSentence(entry, dictionaries).Meaning.WithStyle(TextStyle.TestElementHighlight), WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence, dictionaries),
                  entry.Word.IsKatakanaWord ? TestDescriptions.KatakanaReadingFromContext : TestDescriptions.HiraganaReadingFromContext),
                  new OpenQuestionAnswer(exempleSentence.ExtractWordFromSentence(entry, dictionaries)),
                  entry)
        {
            this._entry = entry;
            JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
            ExempleSentence = exempleSentence;
        }

        public override void Dispose()
        {
            _entry.Dispose();
            ExempleSentence.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordReadingFromMeaningWithoutExempleOpenQuestion : TestQuestion, IJapaneseWordRelated
    {
        readonly DictionaryEntry _entry;
        public IJapaneseWordWithMeaning JapaneseWord { get; }

        public override float GetDurationSec()
        {
            return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// Shows only the entry's meaning, highlighted, and expects its reading. The
        /// OpenQuestionAnswer is built from the whole entry.
        /// </summary>
        public WordReadingFromMeaningWithoutExempleOpenQuestion(DictionaryEntry entry)
            : base(new TextQuestionStatement(entry.Meaning.WithStyle(TextStyle.TestElementHighlight), TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
                  new OpenQuestionAnswer(entry),
                  entry)
        {
            this._entry = entry;
            JapaneseWord = entry;
        }

        public override void Dispose()
        {
            _entry.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordReadingOpenQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
    {
        readonly DictionaryEntry _entry;
        public IJapaneseWordWithMeaning JapaneseWord { get; }
        public ExempleSentence ExempleSentence { get; }

        public override float GetDurationSec()
        {
            return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// The statement highlights the word inside the sentence. The answer is built from the
        /// sentence form, so that form's reading is the one expected.
        /// </summary>
        public WordReadingOpenQuestion(DictionaryEntry entry, ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
            : base(new TextQuestionStatement(WordQuestionUtils.PutWordInEvidenceInSentence(entry, exempleSentence.Sentence, dictionaries), TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
                  new OpenQuestionAnswer(exempleSentence.ExtractWordFromSentence(entry, dictionaries)),
                  entry)
        {
            this._entry = entry;
            JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
            ExempleSentence = exempleSentence;
        }

        public override void Dispose()
        {
            _entry.Dispose();
            ExempleSentence.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class WordReadingWithoutExempleOpenQuestion : TestQuestion, IJapaneseWordRelated
    {
        readonly DictionaryEntry _entry;
        public IJapaneseWordWithMeaning JapaneseWord { get; }

        public override float GetDurationSec()
        {
            return ((OpenQuestionAnswer)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// Unlike its siblings, this builds the OpenQuestionAnswer from entry.Word rather than from
        /// the entry or a sentence form.
        /// </summary>
        public WordReadingWithoutExempleOpenQuestion(DictionaryEntry entry)
            : base(new TextQuestionStatement(entry.Word.Word.WithStyle(TextStyle.TestElementHighlight), TestDescriptions.GetWriteWordReadingKey(!entry.Word.IsKatakanaWord)),
                  new OpenQuestionAnswer(entry.Word), entry)
        {
            this._entry = entry;
            JapaneseWord = entry;
        }

        public override void Dispose()
        {
            _entry.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class PutSentenceInCorrectOrderFromAudioQuestion : TestQuestion, IExempleSentence
    {
        public ExempleSentence ExempleSentence { get; }

        /// <summary>
        /// The cast relies on Answer being the QuestionAnswerByBlocks passed to base.
        /// </summary>
        public override float GetDurationSec()
        {
            return ((QuestionAnswerByBlocks)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// Long sentences (by IsLongSentence) are offered as their own blocks minus fixed ones,
        /// with no extra blocks. Shorter ones also get parasiteBlockCount parasite blocks drawn
        /// from all and kanjiPool. The base receives the topic instead of an entry.
        /// </summary>
        public PutSentenceInCorrectOrderFromAudioQuestion(ITestTopic topic, ExempleSentence exempleSentence, int parasiteBlockCount, DictionaryEntry[] all, Dictionary<char, KanjiEntry> kanjiPool, JapaneseWordsDictionaries dictionaries)
            : base(new AudioQuestionStatement(exempleSentence, TestDescriptions.SentenceOrder),
                  new QuestionAnswerByBlocks(
                      exempleSentence.Sentence.IsLongSentence(dictionaries) ? exempleSentence.Sentence.WithoutFixedBlocks() : WordSimilarityFinderUtils.AddParasiteBlocks(
                                                                                                       exempleSentence.Sentence.WithoutFixedBlocks(), parasiteBlockCount, all, kanjiPool, dictionaries),
                      exempleSentence, exempleSentence.Sentence.ToString(dictionaries)),
                  topic)
        {
            ExempleSentence = exempleSentence;
        }

        /// <summary>
        /// Only the sentence is owned here, since no dictionary entry is stored.
        /// </summary>
        public override void Dispose()
        {
            ExempleSentence.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public class PutSentenceInCorrectOrderQuestion : TestQuestion, IExempleSentence
    {
        public ExempleSentence ExempleSentence { get; }

        public override float GetDurationSec()
        {
            return ((QuestionAnswerByBlocks)Answer).GetStandardDurationSec();
        }

        /// <summary>
        /// Same block rule as the audio variant, but the statement is the sentence meaning and
        /// fixed blocks are not removed, so the blocks come from the full sentence.
        /// </summary>
        public PutSentenceInCorrectOrderQuestion(ITestTopic topic, ExempleSentence exempleSentence, int parasiteBlockCount, DictionaryEntry[] all, Dictionary<char, KanjiEntry> kanjiPool, JapaneseWordsDictionaries dictionaries)
            : base(new TextQuestionStatement(exempleSentence.Meaning.WithStyle(TextStyle.TestElementHighlight), TestDescriptions.SentenceOrder),
                  new QuestionAnswerByBlocks(exempleSentence.Sentence.IsLongSentence(dictionaries) ? exempleSentence.Sentence : WordSimilarityFinderUtils.AddParasiteBlocks(exempleSentence.Sentence, parasiteBlockCount, all, kanjiPool, dictionaries),
                      exempleSentence, exempleSentence.Sentence.ToString(dictionaries)),
                  topic)
        {
            ExempleSentence = exempleSentence;
        }

        /// <summary>
        /// Releases the owned sentence. There is no entry to release.
        /// </summary>
        public override void Dispose()
        {
            ExempleSentence.Dispose();
        }
    }

    //--------------------------------------------------------------------------------------------------
    public static class TestDescriptions
    {
        /// <summary>
        /// Description keys handed to question statements. The Select and SentenceOrder keys share
        /// one prefix, while the Write keys below use another.
        /// </summary>
        public const string Particle = "Test/Description/Particle";
        public const string SentenceOrder = "Test/Description/SentenceOrder";
        public const string WordFromImage = "Test/Description/WordFromImage";
        public const string SelectWord = "Test/Description/SelectWord";
        public const string SelectKatakanaReading = "Test/Description/SelectKatakanaReading";
        public const string SelectHiraganaReading = "Test/Description/SelectHiraganaReading";

        public const string WriteKatakanaReading = "Exercice/WordReading/Katakana/Description";
        public const string WriteHiaraganaReading = "Exercice/WordReading/Hiragana/Description";

        public const string KatakanaReadingFromContext = "Test/Description/WriteKatakanaWordReadingFromContext";
        public const string HiraganaReadingFromContext = "Test/Description/WriteHiraganaWordReadingFromContext";

        public static string GetReadingFromContextKey(bool isHiragana)
        {
            return isHiragana ? HiraganaReadingFromContext : KatakanaReadingFromContext;
        }

        /// <summary>
        /// Callers pass !IsKatakanaWord. For a katakana word that gives false, so
        /// WriteKatakanaReading is returned.
        /// </summary>
        public static string GetWriteWordReadingKey(bool isHiragana)
        {
            return isHiragana ? WriteHiaraganaReading : WriteKatakanaReading;
        }

        /// <summary>
        /// Same pattern as GetWriteWordReadingKey, but it returns the multiple-choice "select"
        /// keys.
        /// </summary>
        public static string ChooseMissingWordReadingKey(bool isHiragana)
        {
            return isHiragana ? SelectHiraganaReading : SelectKatakanaReading;
        }
    }
}
