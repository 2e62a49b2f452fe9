/*
 * Question statement made of plain text and a description key.
 */
#nullable enable

using Japanese;
using Tools.Interfaces;

public record TextQuestionStatement(
    string Text,
    string DescriptionKey
) : IQuestion, IQuestionDescription, IText;
