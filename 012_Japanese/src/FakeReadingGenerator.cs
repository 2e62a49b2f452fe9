using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UnityEngine;

namespace Japanese
{   
    public static class FakeReadingGenerator
    {
        public static List<string> GetSimilarFakeReadings(string furigana, string wordReading, int n,
            HashSet<char> unlockedKana = null, bool includeWordReadingInResult = false)
        {
            // Only the first kana of wordReading decides the script, so a word mixing hiragana and
            // katakana is filtered by its first character.
            bool isHiragana = wordReading[0].IsHiragana();    
            
            //if unlockedKana is empty or null, we suppose all kana are unlocked. Otherwise, we filter them
            //to get only Hiragana if the vocabulary is in Hiragana and
            //Katakana Only if the vocabulary is in Katakana  
            if (unlockedKana.IsNullOrEmpty())
            {
                unlockedKana = new HashSet<char>(isHiragana ? JapaneseConstants.HiranaganaList : JapaneseConstants.KatakanaList);
            }
            else
            {
                // Unlocked kana of the other script are dropped so distractors never mix scripts
                // with the real reading.
                unlockedKana = unlockedKana.Where(k => k.IsHiragana() == isHiragana).ToHashSet();
            }

            //If we need the word reading as a result, we get n-1 similar Fakes reading 
            if (includeWordReadingInResult)
                n--;

            List<(string vocab, string reading)> eachKanjiReading = furigana.SplitIntoReadings();
               
            bool hasOnlyOneKanji = eachKanjiReading.Count == 1;
            // A single kanji read with one kana can only be changed by swapping that kana for a
            // look-alike, since there is nothing to reorder.
            bool hasOnlyOneKanjiAndOneKanaReading = hasOnlyOneKanji && eachKanjiReading[0].reading.Length == 1;
            List<string> fakeReadings = new List<string>();
            if (hasOnlyOneKanjiAndOneKanaReading)
            { 
                // This path does not receive n; the count is adjusted by trimming and the fill
                // loop below.
                fakeReadings = GenerateChoicesForSingleKanjiAndSingleReading(wordReading, unlockedKana);
            }
            else if (hasOnlyOneKanji)
            {
                //If we have only one kanji, we have to invert some kana to find a new fake reading
                fakeReadings = GenerateChoicesForSingleKanji(eachKanjiReading[0].reading, n, unlockedKana);
            }
            else
            { 
                fakeReadings = GenerateChoicesForMultipleKanji(wordReading, n, eachKanjiReading, unlockedKana);
            }
            
            //We remove duplicates of the fake reading we got of the wordReading
            fakeReadings = fakeReadings.Where(c => c != wordReading).Distinct().ToList();
            
            // Trimming happens after duplicates and the correct reading are removed, so fewer than
            // n entries can remain and the loop below fills the gap.
            if (fakeReadings.Count > n)
            {
                //We pick n random exemples of fake reading
                fakeReadings = fakeReadings.PickNRandomElements(n);
            }
            
            /*Sometimes, we do not generate enough similar fake reading just by generating it with a single kanji,
            * so while we do not have enough readings, we just generate new readings 
            * by changing one kana randomly with another on a random kanji */
            // Every reading the loop below can produce, so it stops once all of them are listed.
            List<string> reachableReadings = new List<string>();
            foreach (var segment in eachKanjiReading.Where(r => r.vocab != r.reading))
                foreach (char oldKana in segment.reading.Distinct())
                    foreach (char newKana in unlockedKana.Where(c => c != oldKana && !c.IsSmallKana()))
                        AddNewFakeReadingChoice(reachableReadings, eachKanjiReading, eachKanjiReading.IndexOf(segment), segment.reading.Replace(oldKana, newKana), wordReading);
            while (fakeReadings.Count < n && reachableReadings.Any(r => !fakeReadings.Contains(r)))
            {
                // Segments whose reading equals their text (kana already written in the word) are
                // never picked, so only kanji readings are altered.
                var reading =  eachKanjiReading.Where(r => r.vocab != r.reading).PickOneRandomElement();
                
                int indexChanged = UnityEngine.Random.Range(0, reading.reading.Length);
                var k = unlockedKana.Where(k => k != reading.reading[indexChanged] && !k.IsSmallKana() ).PickOneRandomElement();
                // Replace swaps every occurrence of the chosen kana in this segment, so a reading
                // with a repeated kana changes in more than one place.
                string changedReading = reading.reading.Replace(reading.reading[indexChanged], k); 
                // AddNewFakeReadingChoice rebuilds the whole word and skips results equal to
                // wordReading or already listed, so the loop repeats until n distinct entries
                // exist or no reachable reading is left.
                AddNewFakeReadingChoice(fakeReadings, eachKanjiReading, eachKanjiReading.IndexOf(reading), changedReading, wordReading);
            }
            
            //if we need word reading in the result, we add it
            if (includeWordReadingInResult)
            {
                fakeReadings.Add(wordReading);
            }
            return fakeReadings;
        }

        private static List<string> GenerateChoicesForSingleKanjiAndSingleReading(string wordReading, HashSet<char> unlockedKana)
        {
            List<string> fakeReading = new List<string>();
            
            foreach (var kana in GetSimilarKana(wordReading[0], unlockedKana, false))
                fakeReading.Add(kana + "");
            return fakeReading;
        }

        //This function return fakeReading of the single reading kanji, based on a similar kana permutation
        //and a similar kana generator
        private static List<string> GenerateChoicesForSingleKanji(string reading, int n, HashSet<char> unlockedKana)
        {
            //if n is 4 or less, we use 1 permutation, 2 otherwise
            int numberOfPermutations = (n <= 4 )? 1 : 2;

            List<string> wordChoices = new List<string>();
            
            //We generate similar fake readings by inversing kana
            wordChoices.AddRange(reading.GetUniquePermutations(true).PickNRandomElements(numberOfPermutations));
            // The unpermuted reading is kept so it also gets the kana replacement below; it is
            // then dropped again by the filter against wordReading in the caller.
            wordChoices.Add(reading);

            //List the different kana we can permute in
            var kanas = reading.Where(kana => GetSimilarKana(kana, unlockedKana, false).Where(k =>!reading.Contains(k)).Count() > 0).ToArray();

            char oldKana = '\0';
            char newKana = '\0';
            if (kanas.Length != 0)
            {
                //One kana of this list is a choices for the new kana
                oldKana = kanas.PickOneRandomElement();
                //Let's find a similar kana from the oldKana
                newKana =  GetSimilarKana(oldKana, unlockedKana, false).Where(k => !reading.Contains(k)).PickOneRandomElement();
            }
            else
            {
                oldKana = reading.PickOneRandomElement();
                // With no look-alike available, any unlocked non-small kana missing from the
                // reading is used instead.
                newKana = unlockedKana.Where(k => !reading.Contains(k) && !k.IsSmallKana()).PickOneRandomElement();
            }

            List<string> choices = new List<string>();

            //We generate our last wordChoices by replacing a random kana of the fake reading by our new permuted choice
            foreach (var word in wordChoices)
            {
                choices.Add(word);
                // The same oldKana to newKana swap is applied to every permutation, giving pairs
                // of related distractors.
                choices.Add(word.Replace(oldKana, newKana));
            }
            
            return choices;
        }

        //This function generate a choice for multiple kanji,
        //The principle is simple, we create a list of reading for n-1 kanji already known in the word (the complicated part),
        //one of these reading is our new choices
        private static List<string> GenerateChoicesForMultipleKanji(string wordReading, int n, List<(string vocab, string reading)> originalReading, HashSet<char> unlockedKana)
        {
            //No reading to resign, return an empty list
            if (originalReading.Count(t => t.reading != t.vocab) <= 1)
            {
                return new List<string>();
            }


            //if n is 4 or less, we return on fake reading based on the kanji order changement, 2 otherwise
            int numberOfPermutations = (n <= 4 )? 1 : 2;
            
            //We add order inversion of kanji with irregular furigana
            List<List<(string vocab, string reading)>> permutationsOriginalReadings = new List<List<(string vocab, string reading)>>();
            permutationsOriginalReadings.Add(originalReading);
            // Segments whose reading equals their text stay in place; permutations spelling the
            // correct reading are discarded.
            var permutations = originalReading.GetPermutations(r => r.vocab == r.reading)
                .Where(p => string.Concat(p.Select(c => c.reading)) != wordReading).PickNRandomElements(numberOfPermutations);
            foreach (var permutation in permutations)
            {
                permutationsOriginalReadings.Add(permutation);
            }
            
            //Choose a random reading of a list of readings to modify
            bool includeSmallKana = false; 
            var readingImpacted = originalReading
                .Where(r => r.reading != r.vocab)
                .Where(r => r.reading.Any(c => GetSimilarKana(c, unlockedKana, includeSmallKana).IsNullOrEmpty() == false))
                .PickOneRandomElement();
            // No segment had a look-alike kana, so any kanji reading is picked and changed by the
            // random-kana branch below.
            if (readingImpacted.reading.IsNullOrEmpty())
            {
                readingImpacted = originalReading.Where(r => r.reading != r.vocab).PickOneRandomElement();
            }

            //We verify if there's a similar kana in the word we can modify
            List<string> strings = new List<string>();
            foreach (char oldKana in readingImpacted.reading)
            {
                char[] kanaList = GetSimilarKana(oldKana, unlockedKana, includeSmallKana);
                if (!kanaList.IsNullOrEmpty())
                {
                    char newKana2 = kanaList.PickOneRandomElement();
                    strings.Add(readingImpacted.reading.Replace(oldKana, newKana2));
                }
            }

            //if there's not one similar kana available to replace, we invert it with a kana already present.
            string changedReading = "";
            if (strings.IsNullOrEmpty())
            {
                int indexChanged = UnityEngine.Random.Range(0, readingImpacted.reading.Length);
                var k = unlockedKana.Where(k => k != readingImpacted.reading[indexChanged] && !k.IsSmallKana()).PickOneRandomElement();
                changedReading = readingImpacted.reading.Replace(readingImpacted.reading[indexChanged], k);
            }
            else
            {
                changedReading = strings.PickOneRandomElement();
            }
            

            //We finally generate our fake reading choices
            List<string> choices = new List<string>();
            foreach (var originalReadings in permutationsOriginalReadings)
            {
                string similarChoices = string.Join("", originalReadings.Select(r => r.reading));
                choices.Add(similarChoices);
                for (int i = 0; i < originalReadings.Count; i++)
                {
                    // Matching is by reading text, so every segment sharing the impacted reading
                    // gets its own variant.
                    if (readingImpacted.reading != originalReadings[i].reading)
                        continue;
                    AddNewFakeReadingChoice(choices, originalReadings, i, changedReading, wordReading);
                }
            }

            return choices;
        }

        private static char[] GetSimilarKana(char c, HashSet<char> unlockedKana, bool includeSmallKana)
        {
            // Only look-alikes the learner has unlocked are offered; an empty array means no
            // similar kana is available.
            return JapaneseConstants.GetRessemblingKana(c, true, includeSmallKana)
                .Intersect(unlockedKana).ToArray();
        }
        
        
        //Generate all possible fake reading by replacing the the changedReading in each reading for each kanji 
        private static void AddNewFakeReadingChoice(List<string> choices, List<(string vocab, string reading)> readings, int readingIndex, string replacement, string originalWordReading)
        {
            string choice = "";
            for (int i = 0; i < readings.Count; i++)
            {
                choice += (readingIndex == i) ? replacement : readings[i].reading;
            }
            // Keeps choices distinct and never equal to the real reading.
            if (!choices.Contains(choice) && choice != originalWordReading)
            {
                choices.Add(choice);
            }
        }
       
    }

}
