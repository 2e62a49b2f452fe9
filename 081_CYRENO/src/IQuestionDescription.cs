/*
 * Gives a question an optional description, looked up by key in a text dictionary and null when
 * the key is empty.
 */
using System;
using Tools.Interfaces;

public interface IQuestionDescription
{
    string DescriptionKey { get; }

    string GetDescription(Tools.GameTextDictionaryVariable dictionary)
    {
        
        if (String.IsNullOrEmpty(DescriptionKey)) return null;
        
        return dictionary.GetText(DescriptionKey).GetText();
    }
}
