#nullable enable

using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using UnityEngine;

public class KatakanaFromReadingMultipleChoiceQuestion : TestQuestion, IJapaneseWordRelated, IExempleSentence
{
    private readonly DictionaryEntry _entry;

    /// <summary>
    /// Unlike the kanji variant, the answer is the dictionary entry's own Word, not a form
    /// extracted from the sentence.
    /// </summary>
    public KatakanaFromReadingMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry,
        ExempleSentence exempleSentence, HashSet<char> unlockedKana, JapaneseWordsDictionaries dictionaries) : base(
        new TextQuestionStatement(
            WordQuestionUtils.ReplaceWordInSentence(entry, exempleSentence.Sentence,
                entry.Word.Word.ConvertKatakanaToHiragana(), dictionaries),
            "Test/Description/SelectKatakanaReading"), new MultipleChoiceAnswer(GetChoices(nAnswers, entry,
            unlockedKana), entry.Word.Word), entry)
    {
        _entry = entry;
        JapaneseWord = entry;
        ExempleSentence = exempleSentence;
    }

    public IJapaneseWordWithMeaning JapaneseWord { get; }

    public ExempleSentence ExempleSentence { get; }

    public override float GetDurationSec() => 5;

    private static string[] GetChoices(int nAnswers, DictionaryEntry entry, HashSet<char> unlockedKana)
    {
        // Only look-alike kana the player has unlocked are used, so distractors never use unseen
        // characters.
        var availableKanaRessemblingLongVowel = Japanese.JapaneseConstants
            .GetRessemblingKana('ー', true, false)
            .Where(c => unlockedKana.Contains(c))
            .ToList();

        List<string> choicesMultipleSound = new();
        var wordInKatakana = entry.Word.Word;
        var length = wordInKatakana.Length;
        // Each position gets each look-alike: a 4-character word with 2 unlocked look-alikes gives
        // 8 variants. A variant is the word itself where the character already equals the
        // look-alike.
        for (int i = 0; i < wordInKatakana.Length; i++)
        {
            foreach (var kanaRessemblingLongVowel in availableKanaRessemblingLongVowel)
            {
                var clone = wordInKatakana.ToCharArray();
                clone[i] = kanaRessemblingLongVowel;
                choicesMultipleSound.Add(new string(clone));
            }
        }

        // The correct word is added so its macron-preserving permutations also become distractors.
        if (!choicesMultipleSound.Contains(wordInKatakana))
        {
            choicesMultipleSound.Add(wordInKatakana);
        }

        List<string> c = new List<string>();
        System.Func<char, bool> isMacron = c => c == 'ー';
        // Permutations go into a separate list so that choicesMultipleSound is not changed while
        // it is being indexed.
        for (int i = 0; i < choicesMultipleSound.Count; i++)
        {
            var permutations = choicesMultipleSound[i].PermutationsWithout(isMacron);
            foreach (var j in permutations)
            {
                c.Add(j);
            }
        }

        choicesMultipleSound.AddRange(c);

        // Removing the correct word here and appending it after trimming keeps it in the result
        // exactly once.
        choicesMultipleSound = choicesMultipleSound.Where(c => c != wordInKatakana).Distinct().ToList();

        if (choicesMultipleSound.Count < nAnswers - 1)
        {
            // Fallback candidates are every word that differs from the original at exactly one
            // position. They use only unlocked katakana and skip existing choices.
            var allUnlocked = unlockedKana.Where(k => k.IsKatakana()).ToHashSet();
            var candidates = Enumerable.Range(0, length)
                .SelectMany(i => allUnlocked.Where(kana => kana != wordInKatakana[i]).Select(kana =>
                {
                    var clone = wordInKatakana.ToArray();
                    clone[i] = kana;
                    return new string(clone);
                }))
                .Where(w => !choicesMultipleSound.Contains(w))
                .Distinct()
                .ToList();
            // This loop ends once enough distinct words exist or no unused variant remains.
            while (choicesMultipleSound.Count < nAnswers - 1 && candidates.Count > 0)
            {
                var newWord = candidates.PickOneRandomElement();
                candidates.Remove(newWord);
                choicesMultipleSound.Add(newWord);
            }
        }

        // Extra distractors are cut down to a random nAnswers - 1.
        if (choicesMultipleSound.Count > nAnswers - 1)
        {
            choicesMultipleSound = choicesMultipleSound.PickNRandomElements(nAnswers - 1);
        }

        choicesMultipleSound.Add(entry.Word.Word);
        choicesMultipleSound.Shuffle();
        return choicesMultipleSound.ToArray();
    }

    public override void Dispose()
    {
        _entry.Dispose();
        ExempleSentence.Dispose();
    }
}
