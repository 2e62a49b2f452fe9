/*
 * Builds a multiple-choice question that hides the word in its example sentence behind a
 * placeholder, shows the sentence's meaning as a hint, and asks for the word's reading. The
 * choices are whole words from WordSimilarityFinderUtils. The answer compares them by their
 * Reading against the reading of the word extracted from the sentence.
 */
using System.Collections.Generic;
using Japanese;
using UnityEngine;


public class MissingWordReadingFromContextMultipleChoiceQuestion : TestQuestion
,IJapaneseWordRelated
,IExempleSentence{
   private readonly DictionaryEntry _entry;

   public IJapaneseWordWithMeaning JapaneseWord { get; }
   public ExempleSentence ExempleSentence { get; }

   public override float GetDurationSec()
   {
      return 8;
   }

   /// <summary>
   /// The description key passed on depends on whether the entry is a katakana word.
   /// </summary>
   public MissingWordReadingFromContextMultipleChoiceQuestion(
      int nAnswers
      , DictionaryEntry entry
      ,ExempleSentence exempleSentence
      ,DictionaryEntry[] candidates
      ,Dictionary<char, KanjiEntry> unlockedKanji
      ,JapaneseWordsDictionaries dictionaries) : base(
      new TextQuestionWithHintStatement(
         WordQuestionUtils.ReplaceWordWithPlaceholderInSentence(entry, exempleSentence.Sentence,dictionaries),
         exempleSentence.Meaning,
         TestDescriptions.ChooseMissingWordReadingKey(!entry.Word.IsKatakanaWord))
      ,new MultipleChoiceAnswerWithJapaneseWords(
         GetChoices(nAnswers,entry,candidates,unlockedKanji,exempleSentence,dictionaries)
         , exempleSentence.ExtractWordFromSentence(entry,dictionaries).Reading
         ,w => w.Reading)
      ,entry)
   {
      _entry = entry;
      
      // JapaneseWord holds the form extracted from the sentence, which matches the expected
      // answer, rather than the dictionary entry itself.
      JapaneseWord = exempleSentence.ExtractWordFromSentence(entry,dictionaries);
      ExempleSentence = exempleSentence;
   }

   private static IJapaneseWordWithMeaning[] GetChoices(int nAnswers, DictionaryEntry entry, DictionaryEntry[] candidates, Dictionary<char, KanjiEntry> unlockedKanji,ExempleSentence exempleSentence, JapaneseWordsDictionaries dictionaries)
   {
      return WordSimilarityFinderUtils.GetClosestRelatedJapaneseWordsFromContext(entry,exempleSentence  ,candidates, nAnswers,false,true,unlockedKanji,dictionaries,true);
   }

   public override void Dispose()
   {
      _entry.Dispose();
      ExempleSentence.Dispose();
   }
}
