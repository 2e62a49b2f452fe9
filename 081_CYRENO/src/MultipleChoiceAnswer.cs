/*
 * Models answers given by picking among strings: an index selects a choice, which counts as
 * correct when it equals an accepted answer. The Japanese-word variant builds each shown string
 * from a word through a selector. It keeps the words, so a chosen index maps back to its word.
 */
using System;
using System.Linq;
using Japanese;
using Tools;
using Random = System.Random;

public class MultipleChoiceAnswer : QuestionAnswer
{
    private readonly string[] _choices;
    public MultipleChoiceAnswer(string[] choices, string correctAnswer) : base(correctAnswer)
    {
        _choices = choices;
    }

    public string GetChoice(int index)
    {
        return _choices[index];
    }
    
    public string[] Choices => _choices;

    public bool IsCorrect(int index)
    {
        return IsCorrect(GetChoice(index));
    }
}

public class MultipleChoiceAnswerWithJapaneseWords : MultipleChoiceAnswer
{
    private readonly IJapaneseWordWithMeaning[] _words;

    public MultipleChoiceAnswerWithJapaneseWords(IJapaneseWordWithMeaning[] choices, string correctAnswer, Func<IJapaneseWordWithMeaning, string> ChoiceSelector) : base(
        choices.Select(ChoiceSelector).ToArray(), correctAnswer)
    {
        _words = choices;
    }

    public IJapaneseWordWithMeaning GetWord(int index)
    {
        return _words[index];
    }
}
