/*
 * Chooses the words tested in a battle. It first takes a shuffled set of eligible words from the
 * battle's prefecture and groups. When review data is given, it fills the remaining slots from
 * words in the order GetWordsByReviewDeadline yields them, skipping keys already picked and words
 * that fail the same eligibility check. The combined list is shuffled again so the two sources are
 * mixed. If there are too few eligible words, the result is shorter than WordMaxTestedNumber.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;

public static class BattleTestGenerationUtils
{
    public static DictionaryEntry[] GetWordsForBattle(BattleData battleData, JapaneseWordDictionary wordDictionary, HashSet<UnlockableConjugationForm> conjugationForms, LearningWordsSaveDataHolder wordsDueDate = null)
    {
        var testConf = battleData.TestConfig;
        int maxWordNumber = testConf.WordMaxTestedNumber;

        // Without review data the prefecture alone may fill every slot. With it, the prefecture is
        // limited to its configured share, for example 10 of 30, leaving 20 for review words.
        int maxFromPrefecture = (wordsDueDate == null) ? maxWordNumber : testConf.WordsFromCurrentPrefectureCount;
        List<DictionaryEntry> selectedWords = new List<DictionaryEntry>();
        int count = 0;

        int maxGroup = battleData.GroupMax;

        void AddWord(DictionaryEntry word)
        {
            count++;
            selectedWords.Add(word);
        }

        var wordsForPrefecture = wordDictionary.GetAllWordsFromPrefecture(battleData.Prefecture, battleData.Groups).Where(entry => IsWordElligibleForBattle(entry, battleData, maxGroup, conjugationForms)).ToArray();

        wordsForPrefecture.Shuffle();
        foreach (var entry in wordsForPrefecture)
        {
            AddWord(entry);
            if (count >= maxFromPrefecture)
            {
                break;
            }
        }

        if (wordsDueDate != null)
        {
            int maxFromDueDate = maxWordNumber - count;

            if (maxFromDueDate > 0)
            {
                var words = wordsDueDate
                .GetWordsByReviewDeadline()
                .Where(e => !selectedWords.Any(w => w.Key == e.Key));

                // AddWord keeps incrementing the shared count, so the count is reset here to
                // measure only the review words against maxFromDueDate.
                count = 0;

                foreach (var w in words)
                {
                    var key = w.Key;
                    wordDictionary.Contains(key);

                    var entry = wordDictionary.Get(key);
                    if (IsWordElligibleForBattle(entry, battleData, maxGroup, conjugationForms))
                    {
                        AddWord(entry);
                        if (count >= maxFromDueDate)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // Without this second shuffle, all prefecture words would come before the review words.
        selectedWords.Shuffle();      

        return selectedWords.ToArray();
    }

    /// <summary>
    /// Rejects proper nouns, then applies the config's grammar, kanji-only and conjugation-only
    /// filters. It finally defers to the entry's own test eligibility for the battle's prefecture
    /// and highest group.
    /// </summary>
    private static bool IsWordElligibleForBattle(DictionaryEntry entry, BattleData battleData, int maxGroup, HashSet<UnlockableConjugationForm> conjugationForms)
    {
        if (entry.IsProperNoun())
            return false;

        if (!battleData.TestConfig.AllowGrammar && entry.IsGrammar)
            return false;

        if (battleData.TestConfig.OnlyKanji && !entry.Word.HasKanji)
            return false;

        if (battleData.TestConfig.OnlyConjugation && !JapaneseTestGenerationUtils.IsElligibleForConjugationExercice(entry, conjugationForms))
            return false;

        if (!entry.IsElligibleForTest(battleData.Prefecture, maxGroup))
            return false;

        return true;
    }
}
