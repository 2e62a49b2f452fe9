/*
 * Question statement that shows a sprite image with a description key.
 */
#nullable enable

using Tools.Interfaces;
using UnityEngine;

public record ImageQuestionStatement(
    Sprite Image,
    string DescriptionKey
) : IQuestion, IQuestionDescription, IImage;
