/*
 * Text question statement with an extra hint string and a description key.
 */
using Japanese;
using Tools.Interfaces;

public record TextQuestionWithHintStatement(
    string Text,
    string Hint,
    string DescriptionKey
) : IQuestion, IQuestionDescription, IText, IHint;
