/*
 * Renders a JapaneseSentence as exercise text in which the tested entry is swapped for a
 * highlighted placeholder, for its reading, or for its own written form. Every path goes through
 * sentence.Replace and then ToDisplayString with the same fixed arguments.
 */
using System;
using Japanese;
using TextTools;

public static class WordQuestionUtils
{ 
    /// <summary>
    /// Shown in place of the tested word when the exercise hides it.
    /// </summary>
    private const string PlaceHolder = "『...』";

    public static string GetPlaceHolder()
    {
        return PlaceHolder.WithStyle(TextStyle.TestElementHighlight).Bold();
    }

    public static string ReplaceWordWithPlaceholderInSentence(DictionaryEntry entry, JapaneseSentence sentence, JapaneseWordsDictionaries dictionaries)
    {
        return sentence.Replace(entry, GetPlaceHolder()).ToExerciceSentenceString(dictionaries);
    }

    public static string ReplaceWordWithItsReadingInSentence(DictionaryEntry entry, JapaneseSentence sentence, JapaneseWordsDictionaries dictionaries)
    {
        // A conjugable entry may appear inflected in the sentence, so the text comes from the
        // first related word found in the sentence, not from the dictionary form.
        if(entry.HasConjugation())
        {
            IJapaneseWordWithMeaning word = sentence.FindFirstWordRelatedToEntry(entry, dictionaries);
            return ReplaceWordInSentence(entry, sentence, word.Reading, dictionaries);
        }
        else
        {
            return ReplaceWordInSentence(entry, sentence, entry.Reading, dictionaries);
        }
    }

    public static string PutWordInEvidenceInSentence(DictionaryEntry entry, JapaneseSentence sentence, JapaneseWordsDictionaries dictionaries)
    {
        if (entry.HasConjugation())
        {
            IJapaneseWordWithMeaning word = sentence.FindFirstWordRelatedToEntry(entry, dictionaries);
            return ReplaceWordInSentence(entry, sentence, word.Word, dictionaries);
        }
        else
        {
            return ReplaceWordInSentence(entry, sentence, entry.Word, dictionaries);
        }
    }

    public static string ReplaceWordInSentence(DictionaryEntry entry, JapaneseSentence sentence, string replacement, JapaneseWordsDictionaries dictionaries)
    {
        // The replacement is wrapped in Japanese brackets, highlighted and bolded before Replace.
        // Only the local sentence variable is reassigned to the result.
        sentence = sentence.Replace(entry, replacement.WithJapaneseBrakets().WithStyle(TextStyle.TestElementHighlight).Bold());
        return sentence.ToExerciceSentenceString(dictionaries);
    }

    private static string ToExerciceSentenceString(this JapaneseSentence sentence, JapaneseWordsDictionaries dictionaries)
    {
        return sentence.ToDisplayString(dictionaries, false, null, false, false);
    }
}
