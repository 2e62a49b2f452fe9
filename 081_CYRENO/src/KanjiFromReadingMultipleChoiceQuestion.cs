/*
 * Builds a multiple-choice question: the example sentence is shown with the target word written as
 * its reading, and the player picks the kanji spelling. The word form is extracted from the
 * sentence, and GetChoices builds distractors from that form. Distractors come from swapping each
 * kanji for similar kanji in the pool. Random kanji swaps top them up when there are too few.
 * Disposing the question disposes both the sentence and the dictionary entry.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Japanese;
using Tools;
using UnityEngine;

public class KanjiFromReadingMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    private readonly DictionaryEntry _entry;

    /// <summary>
    /// The word is extracted from the sentence three times, twice for the base arguments and once
    /// for JapaneseWord. Its Word spelling is the correct answer, so the answer matches the form
    /// used in the sentence.
    /// </summary>
    public KanjiFromReadingMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry,
        ExempleSentence exempleSentence,
        Dictionary<char, KanjiEntry> kanjiPool, JapaneseWordsDictionaries dictionaries) : base(
        new TextQuestionStatement(
            WordQuestionUtils.ReplaceWordWithItsReadingInSentence(entry, exempleSentence.Sentence, dictionaries),
            "Test/Description/SelectWord"), new MultipleChoiceAnswer(GetChoices(nAnswers,
            exempleSentence.ExtractWordFromSentence(entry, dictionaries), kanjiPool), exempleSentence
            .ExtractWordFromSentence(entry, dictionaries).Word), entry)
    {
        _entry = entry;
        JapaneseWord = exempleSentence.ExtractWordFromSentence(entry, dictionaries);
        ExempleSentence = exempleSentence;
    }

    public IJapaneseWordWithMeaning JapaneseWord { get; }

    public ExempleSentence ExempleSentence { get; }

    public override float GetDurationSec() => 5;

    private static string[] GetChoices(int nAnswers, IJapaneseWordWithMeaning entry,
        Dictionary<char, KanjiEntry> kanjiPool)
    {
        // Each segment pairs written text with its reading, and a segment whose text equals its
        // reading is treated as kana.
        List<(string jap, string read)> readings = entry.Furigana.SplitIntoReadings();
        List<StringBuilder> words = new(){new StringBuilder()};
        foreach (var reading in readings)
        {
            // Kana segments are appended unchanged to every partial word, so all variants keep the
            // same okurigana.
            if (reading.jap == reading.read)
            {
                words.ForEach(sb => sb.Append(reading.jap));
                continue;
            }

            for (int i = 0; i < reading.jap.Length; i++)
            {
                char kanji = reading.jap[i];
                // The original kanji always stays a candidate, so the original spelling is among
                // the combinations; only similar kanji present in the pool are added.
                List<char> similarKanjis = new(){kanji};
                if (kanjiPool.TryGetValue(kanji, out var ke))
                {
                    var availableSimilarKanjis = ke.SimilarKanjis.Intersect(kanjiPool.Keys);
                    similarKanjis.AddRange(availableSimilarKanjis);
                }

                // Each kanji multiplies the variant list: two kanji with two pooled look-alikes
                // each give 3 × 3 = 9 words, the original included.
                var previousWords = words;
                words = new List<StringBuilder>();
                foreach (var sb in previousWords)
                {
                    foreach (var k in similarKanjis)
                    {
                        words.Add(new StringBuilder($"{sb}{k}"));
                    }
                }
            }
        }

        var choices = words.Select(sb => sb.ToString()).ToList();
        
        if (readings.Count > 1)
        {
            Func<char, bool> removeKana = c => c.IsKana();
            
            // j is fixed at the count before the loop, so permutations added here are not permuted
            // again.
            for (int i = 0, j = choices.Count; i < j; i++)
            {
                foreach (var x in choices[i].PermutationsWithout(removeKana))
                {
                    choices.Add(x);
                }
            }
        }

        // The correct spelling is removed here and added back once at the end, so it appears
        // exactly once.
        choices = choices.Distinct().Where(c => c != entry.Word).ToList();

        int counter = 0;
        // Top-up loop: the counter stops it after 50 attempts, so the result can still be short of
        // nAnswers - 1 choices.
        while (choices.Count < nAnswers - 1)
        {
            counter++;
            var rd = readings.Where(r => r.jap != r.read).PickOneRandomElement();
            if (counter > 50)
            {
                break;
            }

            if (rd.jap != null)
            {
                int index = UnityEngine.Random.Range(0, rd.jap.Length);
                char oldCharacter = rd.jap[index];
                var newChar = kanjiPool.Select(k => k.Key).Where(k => k != oldCharacter).PickOneRandomElement();
                // string.Replace changes every occurrence of the chosen kanji in the segment, not
                // only the one at index.
                var newSegment = rd.jap.Replace(oldCharacter, newChar);

                var wordWithNewKanji = entry.Word.Replace(rd.jap, newSegment);
                // When the pool has fewer kanji than nAnswers, repeats are allowed, because
                // distinct swaps may not be enough to fill the list.
                if (!choices.Contains(wordWithNewKanji) || kanjiPool.Count < nAnswers)
                {
                    choices.Add(wordWithNewKanji);
                }
            }
        }

        // Extra distractors are cut down to a random nAnswers - 1, leaving room for the correct
        // word.
        if (choices.Count > nAnswers - 1)
        {
            choices = choices.PickNRandomElements(nAnswers - 1);
        }

        choices.Add(entry.Word);

        choices.Shuffle();
        return choices.ToArray();
    }

    public override void Dispose()
    {
        ExempleSentence.Dispose();
        _entry.Dispose();
    }
}
