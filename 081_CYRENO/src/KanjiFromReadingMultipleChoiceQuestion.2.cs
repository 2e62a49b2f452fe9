/*
 * Builds a multiple-choice question whose statement is the example sentence passed through
 * WordQuestionUtils.ReplaceWordWithItsReadingInSentence, and whose correct answer is the written
 * form of the word extracted from that sentence. GetChoices derives the distractors in three
 * steps: it expands every mix of each kanji with its similar kanji from the pool, adds
 * reorderings, and fills any shortfall with random substitutions. At most nAnswers choices are
 * returned, with the correct word added last before shuffling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Japanese;
using Tools;
using UnityEngine;


public class KanjiFromReadingMultipleChoiceQuestion : TestQuestion
,IJapaneseWordRelated
,IExempleSentence
{
   private readonly DictionaryEntry _entry;
   public IJapaneseWordWithMeaning JapaneseWord { get; }
   public ExempleSentence ExempleSentence { get; }

   public override float GetDurationSec()
   {
      return 5;
   }

   public KanjiFromReadingMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry, ExempleSentence exempleSentence, Dictionary<char, KanjiEntry> kanjiPool, JapaneseWordsDictionaries dictionaries) : 
      base(
         new TextQuestionStatement(
            WordQuestionUtils.ReplaceWordWithItsReadingInSentence(entry,exempleSentence.Sentence,dictionaries)
         ,"Test/Description/SelectWord")
      ,new MultipleChoiceAnswer(GetChoices(nAnswers,exempleSentence.ExtractWordFromSentence(entry,dictionaries),kanjiPool), exempleSentence.ExtractWordFromSentence(entry,dictionaries).Word)
      ,entry)
   {
      _entry = entry;
      JapaneseWord =  exempleSentence.ExtractWordFromSentence(entry,dictionaries);
      ExempleSentence = exempleSentence;
   }

   private static string[] GetChoices(int nAnswers, IJapaneseWordWithMeaning  entry, Dictionary<char, KanjiEntry> kanjiPool)
   {
      List<(string, string)> readings = entry.Furigana.SplitIntoReadings();
      List<StringBuilder> combinations = new List<StringBuilder>{new StringBuilder()};

      foreach ((string, string) reading in readings)
      {
         // A segment whose two parts are equal is appended unchanged to every combination.
         if (reading.Item1 == reading.Item2)
         {
            combinations.ForEach(sb => sb.Append( reading.Item1));
         }else{
            foreach (char c in reading.Item1)
            {
               // One kanji, can be subsituted with lots of kanji
               List<char> choices = new List<char>{c};
               if (kanjiPool.TryGetValue(c, out var entryKanji))
               {
                  // Only similar kanji that are themselves pool keys are offered.
                  IEnumerable<char> intersection = entryKanji.SimilarKanjis.Intersect(kanjiPool.Keys);
                  choices.AddRange(intersection);
               }
               // Each character multiplies the combinations: if the first kanji has two similar
               // kanji in the pool and the second has one, the count grows 1 → 3 → 6, and one of
               // the six is the original word.
               List<StringBuilder> newCombinations = new List<StringBuilder>();
               foreach (StringBuilder combination in combinations)
               {
                  foreach (char choice in choices)
                  {
                     newCombinations.Add(new StringBuilder(combination+ choice.ToString()));
                  }
               }

               combinations = newCombinations;
            }
         }
      }

      List<string> candidates = combinations.Select(sb => sb.ToString()).ToList();
      
      
      
      if (readings.Count > 1)
      { 
         Func<char, bool> filter = c => c.IsKana();
         // The count is fixed before the loop, so permutations appended during it are not expanded
         // again.
         int count = candidates.Count-1;
         for (int i = 0; i <= count; i++)
         {
            foreach (string permutationsWithout in candidates[i].PermutationsWithout(filter))
            {
               candidates.Add(permutationsWithout);
            }
         }
      }
      
      // Duplicates and the correct word are removed, leaving only distractors.
      candidates = candidates.Distinct().Where(c => c != entry.Word).ToList();

      int nIterations = 0;
      while (candidates.Count < nAnswers - 1)
      {
         nIterations++;
         (string, string) readingToModify = readings.Where(r => r.Item1 != r.Item2).ToList().PickOneRandomElement();

         // The check follows the increment, so at most 50 random attempts run, and the list may
         // then stay short of nAnswers - 1.
         if (nIterations > 50)
         {
            break;
         }
         if (readingToModify.Item1 != null)
         {
            int i = UnityEngine.Random.Range(0, readingToModify.Item1.Length);
            char oldCharacter = readingToModify.Item1[i];
            // Replace swaps every occurrence of the old character in the segment, and the changed
            // segment then replaces that segment inside the whole word.
            char replacement = kanjiPool.Select(k => k.Key).Where(k => k != oldCharacter).PickOneRandomElement();
            string replacingChoice = readingToModify.Item1.Replace(oldCharacter,replacement);
            string toAdd = entry.Word.Replace(readingToModify.Item1,replacingChoice);
            // When the pool has fewer kanji than nAnswers, a string that is already present is
            // still added.
            if (candidates.Contains(toAdd) == false || kanjiPool.Count < nAnswers)
            {
               candidates.Add(toAdd);
            }
         }
        
      }

      // Surplus distractors are cut down to a random nAnswers - 1 before the correct word is
      // added.
      if (candidates.Count > nAnswers - 1)
      {
         candidates = candidates.PickNRandomElements(nAnswers - 1);
      }
      
      candidates.Add(entry.Word);
      candidates.Shuffle();

      return candidates.ToArray();
   }
   
   public override void Dispose()
   {
      ExempleSentence.Dispose(); 
      _entry.Dispose();
   }
}
