/*
 * Question statement that plays wrapped audio alongside a hint text and a description key; both
 * audio members forward to Audio.
 */
#nullable enable
using Tools.Interfaces;
using UnityEngine;

public record AudioWithHintQuestionStatement(
    IPlayableAudio Audio,
    string Hint,
    string DescriptionKey
) : IQuestion, IQuestionDescription, IHint, IPlayableAudio
{
    public bool HasAudio() => Audio.HasAudio();

    public void PlayAudio(AudioSource audioSource) => Audio.PlayAudio(audioSource);
}
