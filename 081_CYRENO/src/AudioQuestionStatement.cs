#nullable enable
using Tools.Interfaces;
using UnityEngine;

/// <summary>
/// A question asked by ear: both audio members delegate to the wrapped Audio; it carries no hint.
/// </summary>
public record AudioQuestionStatement(
    IPlayableAudio Audio,
    string DescriptionKey
) : IQuestion, IQuestionDescription, IPlayableAudio
{
    public bool HasAudio() => Audio.HasAudio();

    public void PlayAudio(AudioSource audioSource) => Audio.PlayAudio(audioSource);
}
