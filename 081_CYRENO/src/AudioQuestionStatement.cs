#nullable enable
using Tools.Interfaces;
using UnityEngine;

/// <summary>
/// A statement heard, not read: both audio members delegate to the wrapped Audio (an exemple
/// sentence), with no hint shown.
/// </summary>
public record AudioQuestionStatement(
    IPlayableAudio Audio,
    string DescriptionKey
) : IQuestion, IQuestionDescription, IPlayableAudio
{
    public bool HasAudio() => Audio.HasAudio();

    public void PlayAudio(AudioSource audioSource) => Audio.PlayAudio(audioSource);
}
