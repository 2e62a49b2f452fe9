/*
 * On click, plays the sentence audio of the nearest parent ISentenceAudio through the nearest
 * parent AudioSource. Nothing plays when no provider or no audio is found.
 */
using UITools;
using UnityEngine;
using Tools.Interfaces;

sealed class AnswerByBlockResultSentenceAudioButton : BasicButton
{
    private ISentenceAudio _data;
    private AudioSource _source;

    void Awake()
    {
        _data = GetComponentInParent<ISentenceAudio>();
        _source = GetComponentInParent<AudioSource>();
    }

    protected override void ClickAction()
    {
        if (_data?.SentenceAudio != null)
        {
            _data.SentenceAudio.PlayAudio(_source);
        }
    }
}
