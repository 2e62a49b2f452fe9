/*
 * Plays the audio of the sentence currently held by the parent data container through the parent
 * AudioSource when the button is clicked.
 */
using UnityEngine;

public class ExempleSentenceAudioButton : UITools.BasicButton
{
    private AudioSource _audioSource;
    private ExempleSentenceDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<ExempleSentenceDataContainer>();
        _audioSource = GetComponentInParent<AudioSource>();
    }

    protected override void ClickAction()
    {
        // Nothing happens while the container holds no sentence.
        if (_data.Value == null)
        {
            return;
        }
        _data.Value.PlayAudio(_audioSource);
    }
}
