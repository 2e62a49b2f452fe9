using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using UnityEngine;

public class KatakanaFromReadingMultipleChoiceQuestion : TestQuestion
,IJapaneseWordRelated
,IExempleSentence{
   private readonly DictionaryEntry _entry;
   public IJapaneseWordWithMeaning JapaneseWord { get; }
   public ExempleSentence ExempleSentence { get; }
   public override float GetDurationSec()
   {
      return 5;
   }

   /// <summary>
   /// The sentence shows the word in hiragana, and the player picks its katakana spelling.
   /// </summary>
   public KatakanaFromReadingMultipleChoiceQuestion(int nAnswers, DictionaryEntry entry,ExempleSentence exempleSentence,HashSet<char> unlockedKana, JapaneseWordsDictionaries dictionaries) : base(
      new TextQuestionStatement(
         WordQuestionUtils.ReplaceWordInSentence(entry, exempleSentence.Sentence,  entry.Word.Word.ConvertKatakanaToHiragana(),dictionaries)
         , "Test/Description/SelectKatakanaReading"
      )
      , new MultipleChoiceAnswer(GetChoices(nAnswers,entry,unlockedKana), entry.Word.Word)
      , entry)
   {
      _entry = entry;
      JapaneseWord = entry;
      ExempleSentence = exempleSentence;
   }

   private static string[] GetChoices(int nAnswers, DictionaryEntry entry,HashSet<char> unlockedKana)
   {
      List<string> choices = new List<string>();
      string wordInKatakana = entry.Word.Word;
      int wordLength = wordInKatakana.Length;
      
      // Each resembling kana that the player has unlocked yields one distractor, differing from
      // the word in a single position.
      for (int i = 0;i <wordInKatakana.Length;i++){
         // To do this, for each letter we take its ressembling kanas
         foreach (char c in JapaneseConstants.GetRessemblingKana(wordInKatakana[i],true,false))
         {
            if (unlockedKana.Contains(c))
            {
               // We replace the kana with its similar counterpart
               char[] charArr = wordInKatakana.ToCharArray();
               charArr[i] = c;
               choices.Add(new string(charArr));
            }
         }
      }

      // The word is added so that its own permutations become candidates; it is removed again
      // below.
      if (!choices.Contains(wordInKatakana))
      {
         choices.Add(wordInKatakana);
      }
      
      // For each choice we find permutations, to create multiple answers with the same letters
      List<string> permutations = new List<string>();
      Func<char, bool> filter = c => c == 'ー';
      for (int i = 0; i < choices.Count; i++)
      {
         List<string> ressemblingChoices = choices[i].PermutationsWithout(filter);
         foreach (string ressemblingChoice in ressemblingChoices)
         {
            permutations.Add(ressemblingChoice);
         }
      }
      
      // We add the permutations
      choices.AddRange(permutations);
      // We delete doubles
      choices = choices.Where(c => (c != wordInKatakana)).Distinct().ToList();
      
      // If we don't have enough choices, we add some
      if (choices.Count < nAnswers - 1)
      {
         // Padding uses only unlocked katakana.
         HashSet<char> allowedNoise = unlockedKana.Where(k => k.IsKatakana()).ToHashSet();

         // Every string that a single substitution from the allowed noise can produce.
         List<string> candidates = Enumerable.Range(0, wordLength)
            .SelectMany(i => allowedNoise.Where(k => k != wordInKatakana[i]).Select(k =>
            {
               char[] arr = wordInKatakana.ToCharArray();
               arr[i] = k;
               return new string(arr);
            }))
            .ToList();

         // This loop has no iteration cap. It ends when enough distinct new strings are produced
         // or when no new string remains to be produced.
         while (choices.Count < nAnswers - 1 && candidates.Any(s => !choices.Contains(s)))
         {
            int index = UnityEngine.Random.Range(0, wordLength);
            

            // We don't want a similar kana since we dont want 2 correct answers
            List<char> noiseOptions = allowedNoise
               .Where(kana => kana != wordInKatakana[ index])
               .ToList();
            if (noiseOptions.Count == 0)
            {
               continue;
            }
            char noise = noiseOptions.PickOneRandomElement();
            char[] newChoice = wordInKatakana.ToArray();
            newChoice[index] = noise;
            
            string newChoiceStr = new string(newChoice);

            if (!choices.Contains(newChoiceStr))
            {
               choices.Add(newChoiceStr);
            }
         }
         
      }

      // Keeps nAnswers - 1 distractors; the correct word makes the set nAnswers.
      if (choices.Count > nAnswers - 1)
      {
         choices = choices.PickNRandomElements(nAnswers - 1).ToList();
      
      }
      choices.Add(entry.Word.Word);
      
      choices.Shuffle();
      
      
      return choices.ToArray();
   }
   
   public override void Dispose()
   {
      _entry.Dispose();
      ExempleSentence.Dispose();
   }
}
