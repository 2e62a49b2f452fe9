/*
 * Button that plays the audio of the sentence held by the parent container through the parent
 * AudioSource, and does nothing while no sentence is set.
 */
using UnityEngine;
using UITools;


public class ExempleSentenceAudioButton : BasicButton
{
    AudioSource _audioSource;
    ExempleSentenceDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<ExempleSentenceDataContainer>();
        _audioSource = GetComponentInParent<AudioSource>();
    }

    protected override void ClickAction()
    {
        if (_data.Value == null)
            return;

        _data.Value.PlayAudio(_audioSource);
    }
}
