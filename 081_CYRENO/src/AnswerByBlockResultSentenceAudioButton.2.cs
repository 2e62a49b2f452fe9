/*
 * When clicked, plays the sentence audio found on a parent through the parent AudioSource, and
 * does nothing when no sentence audio is available.
 */
using UITools;
using UnityEngine;

sealed class AnswerByBlockResultSentenceAudioButton : BasicButton
{
    Tools.Interfaces.ISentenceAudio _data;
    AudioSource _source;

    void Awake()
    {
        _data = GetComponentInParent<Tools.Interfaces.ISentenceAudio>();
        _source = GetComponentInParent<AudioSource>();
    }
    protected override void ClickAction()
    {
        if (_data != null && _data.SentenceAudio != null)
        {
            _data.SentenceAudio.PlayAudio(_source);
        }
    }
}
